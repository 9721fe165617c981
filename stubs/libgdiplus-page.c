/*
 * Stand-in for six calls of Mono's libgdiplus 6.1, which falls short of GDI+'s page space:
 * it leaves TransformPoints(I) unimplemented, ignores PageScale in DrawLine and FillRectangle,
 * and lays out strings as if the page unit were pixels. Each call below brings libgdiplus in
 * line with GDI+'s page transform and hands the drawing on to libgdiplus's own function, so
 * libgdiplus still draws everything. Every other GDI+ function resolves to libgdiplus, which
 * this library links against; Mono loads it through the dllmaps of stubs/mono-config.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <math.h>

typedef struct { float X, Y; } PointF;
typedef struct { int X, Y; } Point;
typedef struct { float X, Y, Width, Height; } RectF;

enum { Ok = 0, InvalidParameter = 2 };
enum { CoordinateSpaceWorld = 0, CoordinateSpacePage = 1, CoordinateSpaceDevice = 2 };
enum { UnitPixel = 2, UnitPoint = 3, UnitInch = 4, UnitDocument = 5, UnitMillimeter = 6 };

int GdipGetPageUnit(void *graphics, int *unit);
int GdipSetPageUnit(void *graphics, int unit);
int GdipGetPageScale(void *graphics, float *scale);
int GdipSetPageScale(void *graphics, float scale);
int GdipGetDpiX(void *graphics, float *dpi);
int GdipGetDpiY(void *graphics, float *dpi);
int GdipCreateMatrix(void **matrix);
int GdipDeleteMatrix(void *matrix);
int GdipGetWorldTransform(void *graphics, void *matrix);
int GdipInvertMatrix(void *matrix);
int GdipTransformMatrixPoints(void *matrix, PointF *points, int count);

/* A graphics' page transform: its unit and scale, and the device pixels per page unit. */
typedef struct { int unit; float scale, x, y; } Page;

static Page get_page(void *graphics)
{
    Page page = { UnitPixel, 1, 1, 1 };
    float dpiX = 96, dpiY = 96, perInch;

    GdipGetPageUnit(graphics, &page.unit);
    GdipGetPageScale(graphics, &page.scale);
    GdipGetDpiX(graphics, &dpiX);
    GdipGetDpiY(graphics, &dpiY);
    /* World, Display and Pixel pages are in pixels on a screen or a bitmap. */
    perInch = page.unit == UnitPoint ? 72 : page.unit == UnitInch ? 1 :
        page.unit == UnitDocument ? 300 : page.unit == UnitMillimeter ? 25.4f : 0;
    page.x = page.scale * (perInch ? dpiX / perInch : 1);
    page.y = page.scale * (perInch ? dpiY / perInch : 1);
    return page;
}

/* Applies the world transform, or its inverse, to the points. */
static int transform_world(void *graphics, PointF *points, int count, int inverse)
{
    void *matrix;
    int status = GdipCreateMatrix(&matrix);

    if (status != Ok) return status;
    status = GdipGetWorldTransform(graphics, matrix);
    if (status == Ok && inverse) status = GdipInvertMatrix(matrix);
    if (status == Ok) status = GdipTransformMatrixPoints(matrix, points, count);
    GdipDeleteMatrix(matrix);
    return status;
}

int GdipTransformPoints(void *graphics, int destSpace, int srcSpace, PointF *points, int count)
{
    Page page;
    int i, status = Ok;

    if (!graphics || !points || count <= 0) return InvalidParameter;
    page = get_page(graphics);
    if (srcSpace == CoordinateSpaceWorld && destSpace != CoordinateSpaceWorld)
        status = transform_world(graphics, points, count, 0);
    for (i = 0; i < count; i++)
    {
        if (srcSpace != CoordinateSpaceDevice && destSpace == CoordinateSpaceDevice)
        {
            points[i].X *= page.x;
            points[i].Y *= page.y;
        }
        else if (srcSpace == CoordinateSpaceDevice && destSpace != CoordinateSpaceDevice)
        {
            points[i].X /= page.x;
            points[i].Y /= page.y;
        }
    }
    if (status == Ok && destSpace == CoordinateSpaceWorld && srcSpace != CoordinateSpaceWorld)
        status = transform_world(graphics, points, count, 1);
    return status;
}

int GdipTransformPointsI(void *graphics, int destSpace, int srcSpace, Point *points, int count)
{
    PointF converted[count > 0 ? count : 1];
    int i, status;

    for (i = 0; i < count; i++)
    {
        converted[i].X = points[i].X;
        converted[i].Y = points[i].Y;
    }
    status = GdipTransformPoints(graphics, destSpace, srcSpace, converted, count);
    for (i = 0; i < count && status == Ok; i++)
    {
        points[i].X = (int)lroundf(converted[i].X);
        points[i].Y = (int)lroundf(converted[i].Y);
    }
    return status;
}

int GdipDrawLine(void *graphics, void *pen, float x1, float y1, float x2, float y2)
{
    int (*drawLine)(void *, void *, float, float, float, float) = dlsym(RTLD_NEXT, "GdipDrawLine");
    float scale = 1;

    GdipGetPageScale(graphics, &scale);
    return drawLine(graphics, pen, x1 * scale, y1 * scale, x2 * scale, y2 * scale);
}

int GdipFillRectangle(void *graphics, void *brush, float x, float y, float width, float height)
{
    int (*fillRectangle)(void *, void *, float, float, float, float) = dlsym(RTLD_NEXT, "GdipFillRectangle");
    float scale = 1;

    GdipGetPageScale(graphics, &scale);
    return fillRectangle(graphics, brush, x * scale, y * scale, width * scale, height * scale);
}

/* Turns the layout rectangle into device pixels and sets the page to pixels at scale 1, in
   which libgdiplus lays out strings right. */
static Page set_pixel_page(void *graphics, const RectF *layout, RectF *device)
{
    Page page = get_page(graphics);

    device->X = layout->X * page.x;
    device->Y = layout->Y * page.y;
    device->Width = layout->Width * page.x;
    device->Height = layout->Height * page.y;
    GdipSetPageUnit(graphics, UnitPixel);
    GdipSetPageScale(graphics, 1);
    return page;
}

static void restore_page(void *graphics, Page page)
{
    GdipSetPageUnit(graphics, page.unit);
    GdipSetPageScale(graphics, page.scale);
}

int GdipDrawString(void *graphics, const void *string, int length, const void *font,
    const RectF *layoutRect, const void *stringFormat, void *brush)
{
    int (*drawString)(void *, const void *, int, const void *, const RectF *, const void *, void *) =
        dlsym(RTLD_NEXT, "GdipDrawString");
    RectF device;
    Page page;
    int status;

    if (!graphics || !layoutRect)
        return drawString(graphics, string, length, font, layoutRect, stringFormat, brush);
    page = set_pixel_page(graphics, layoutRect, &device);
    status = drawString(graphics, string, length, font, &device, stringFormat, brush);
    restore_page(graphics, page);
    return status;
}

int GdipMeasureString(void *graphics, const void *string, int length, const void *font,
    const RectF *layoutRect, const void *stringFormat, RectF *boundingBox, int *codepointsFitted,
    int *linesFilled)
{
    int (*measureString)(void *, const void *, int, const void *, const RectF *, const void *, RectF *,
        int *, int *) = dlsym(RTLD_NEXT, "GdipMeasureString");
    RectF device;
    Page page;
    int status;

    if (!graphics || !layoutRect)
        return measureString(graphics, string, length, font, layoutRect, stringFormat, boundingBox,
            codepointsFitted, linesFilled);
    page = set_pixel_page(graphics, layoutRect, &device);
    status = measureString(graphics, string, length, font, &device, stringFormat, boundingBox,
        codepointsFitted, linesFilled);
    restore_page(graphics, page);
    if (status == Ok && boundingBox)
    {
        boundingBox->X /= page.x;
        boundingBox->Y /= page.y;
        boundingBox->Width /= page.x;
        boundingBox->Height /= page.y;
    }
    return status;
}
