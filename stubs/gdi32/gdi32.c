/* Stand-in for Windows' Gdi32.dll CreateRoundRectRgn (not there under Mono): builds the rounded
 * rectangle as a libgdiplus region, the handle that Mono's Region.FromHrgn takes. */

typedef struct
{
    int X;
    int Y;
    int Width;
    int Height;
} GpRect;

typedef void GpPath;
typedef void GpRegion;

/* The few libgdiplus calls used; libgdiplus ships no headers. Each returns 0 (Ok) on success. */
int GdipCreatePath(int fillMode, GpPath **path);
int GdipAddPathArcI(GpPath *path, int x, int y, int width, int height, float startAngle, float sweepAngle);
int GdipClosePathFigure(GpPath *path);
int GdipDeletePath(GpPath *path);
int GdipCreateRegionPath(GpPath *path, GpRegion **region);
int GdipCreateRegionRectI(const GpRect *rect, GpRegion **region);

/* The rectangle (x1, y1)-(x2, y2) whose corners are quarters of a w by h ellipse. */
void *CreateRoundRectRgn(int x1, int y1, int x2, int y2, int w, int h)
{
    GpRect rect = { x1, y1, x2 - x1, y2 - y1 };
    GpPath *path = 0;
    GpRegion *region = 0;

    if (w > rect.Width)
        w = rect.Width;
    if (h > rect.Height)
        h = rect.Height;

    if (w <= 0 || h <= 0 || GdipCreatePath(0, &path) != 0)
    {
        GdipCreateRegionRectI(&rect, &region);
        return region;
    }

    GdipAddPathArcI(path, x1, y1, w, h, 180, 90);
    GdipAddPathArcI(path, x2 - w, y1, w, h, 270, 90);
    GdipAddPathArcI(path, x2 - w, y2 - h, w, h, 0, 90);
    GdipAddPathArcI(path, x1, y2 - h, w, h, 90, 90);
    GdipClosePathFigure(path);
    GdipCreateRegionPath(path, &region);
    GdipDeletePath(path);
    return region;
}
