// A plain stand-in for the native imaging engine, on OpenCV: only the mcv* exports that
// CmImageSDKHelper calls, with its delegates' parameter lists (cdecl; a C# bool is a 4-byte int).
// - mcvInit is the licence check: it refuses every key.
// - An image is an MImage (CmImageModel.cs), 8 bits a channel, BGR for 3 channels; every image a
//   function returns is new and is freed once with mcvReleaseImage1.
// - mcvRotateImage turns a positive angle counter-clockwise.
// - mcvWaterMark2 draws with OpenCV's Hershey font whatever family name it is given.
// - mcvFillBorder and mcvPunchHold fill with the colour given; mappingScope is not used.
// - mcvBookStretch_Getlandamarks takes isShortArm and ignores it.
#include <opencv2/imgcodecs.hpp>
#include <opencv2/imgproc.hpp>
#include <algorithm>
#include <cmath>
#include <cstdio>
#include <cstring>
#include <string>
#include <vector>

using namespace cv;

extern "C" {
struct MImage { int Width, Height, Channel, WidthStep; unsigned char *Data; int dataIndex, xDPI, yDPI; };
struct MPoint { int X, Y; };
struct MRect { int Left, Top, Right, Bottom; };
struct MRectR { MPoint Points[4]; float Angle; };
struct MBookInfo { MPoint Top[5000], Bottom[5000], ControlTop[30], ControlBottom[30]; int TopCount, TopControlCount, BottomCount, BottomControlCount; };
}

#define EXPORT extern "C" __attribute__((visibility("default")))

template <class R, class F> static R safe(R fallback, F body)
{
    try { return body(); } catch (const cv::Exception &) { return fallback; }
}

static Mat view(MImage *img) { return Mat(img->Height, img->Width, CV_8UC(img->Channel), img->Data, img->WidthStep); }

static MImage *wrap(Mat m)
{
    if (m.empty()) return nullptr;
    if (m.channels() == 4) cvtColor(m, m, COLOR_BGRA2BGR);
    auto img = new MImage();
    img->Width = m.cols;
    img->Height = m.rows;
    img->Channel = m.channels();
    img->WidthStep = m.cols * m.channels();
    img->Data = new unsigned char[(size_t)img->WidthStep * m.rows];
    m.copyTo(view(img));
    return img;
}

static Mat bgr(const Mat &m) { Mat o; if (m.channels() == 3) o = m.clone(); else cvtColor(m, o, COLOR_GRAY2BGR); return o; }
static Mat grey(const Mat &m) { Mat o; if (m.channels() == 1) o = m.clone(); else cvtColor(m, o, COLOR_BGR2GRAY); return o; }
static Scalar colour(const Mat &m, int r, int g, int b) { return m.channels() == 1 ? Scalar((r + g + b) / 3) : Scalar(b, g, r); }
static Rect clip(const Mat &m, int l, int t, int r, int b) { return Rect(Point(l, t), Point(r, b)) & Rect(0, 0, m.cols, m.rows); }

// Runs fn on a 3-channel copy of the region and writes the result back in the region's own format.
template <class F> static void onBgr(Mat region, F fn)
{
    Mat c = bgr(region);
    fn(c);
    (region.channels() == 1 ? grey(c) : c).copyTo(region);
}

// Puts four corners in order by position: top-left, top-right, bottom-right, bottom-left.
static void order(Point2f p[4])
{
    Point2f c = (p[0] + p[1] + p[2] + p[3]) * 0.25f;
    std::sort(p, p + 4, [&](Point2f a, Point2f b) { return std::atan2(a.y - c.y, a.x - c.x) < std::atan2(b.y - c.y, b.x - c.x); });
    std::rotate(p, std::min_element(p, p + 4, [](Point2f a, Point2f b) { return a.x + a.y < b.x + b.y; }), p + 4);
}

// The quadrilateral's content as an upright image of its size; empty when it has no area.
static Mat warpQuad(const Mat &src, const MPoint *pts)
{
    Point2f p[4];
    for (int i = 0; i < 4; i++)
        p[i] = Point2f((float)std::min(std::max(pts[i].X, 0), src.cols), (float)std::min(std::max(pts[i].Y, 0), src.rows));
    order(p);
    int w = (int)std::lround(std::max(norm(p[1] - p[0]), norm(p[2] - p[3])));
    int h = (int)std::lround(std::max(norm(p[3] - p[0]), norm(p[2] - p[1])));
    if (contourArea(std::vector<Point2f>(p, p + 4)) < 1 || w < 1 || h < 1) return Mat();
    Point2f d[4] = {{0, 0}, {(float)w, 0}, {(float)w, (float)h}, {0, (float)h}};
    Mat out;
    warpPerspective(src, out, getPerspectiveTransform(p, d), Size(w, h), INTER_LINEAR, BORDER_REPLICATE);
    return out;
}

// Pixels that stand out from the background colour seen along the image's border.
static Mat foreground(const Mat &src)
{
    Mat c = bgr(src), mask;
    std::vector<Vec3b> border;
    for (int x = 0; x < c.cols; x++) { border.push_back(c.at<Vec3b>(0, x)); border.push_back(c.at<Vec3b>(c.rows - 1, x)); }
    for (int y = 0; y < c.rows; y++) { border.push_back(c.at<Vec3b>(y, 0)); border.push_back(c.at<Vec3b>(y, c.cols - 1)); }
    Scalar bg;
    for (int k = 0; k < 3; k++) {
        std::vector<uchar> v;
        for (auto &b : border) v.push_back(b[k]);
        std::nth_element(v.begin(), v.begin() + v.size() / 2, v.end());
        bg[k] = v[v.size() / 2];
    }
    absdiff(c, bg, c);
    std::vector<Mat> ch;
    split(c, ch);
    max(max(ch[0], ch[1]), ch[2], mask);
    threshold(mask, mask, 40, 255, THRESH_BINARY);
    morphologyEx(mask, mask, MORPH_OPEN, getStructuringElement(MORPH_RECT, Size(3, 3)));
    morphologyEx(mask, mask, MORPH_CLOSE, getStructuringElement(MORPH_RECT, Size(5, 5)));
    return mask;
}

// The separate regions above a small minimum size, by their top, then their left.
static std::vector<std::vector<Point>> regions(const Mat &src)
{
    std::vector<std::vector<Point>> found, kept;
    findContours(foreground(src), found, RETR_EXTERNAL, CHAIN_APPROX_SIMPLE);
    double minArea = std::max(64.0, src.total() / 500.0);
    for (auto &c : found)
        if (contourArea(c) >= minArea) kept.push_back(c);
    std::sort(kept.begin(), kept.end(), [](const std::vector<Point> &a, const std::vector<Point> &b) {
        Rect ra = boundingRect(a), rb = boundingRect(b);
        return std::make_pair(ra.y, ra.x) < std::make_pair(rb.y, rb.x);
    });
    return kept;
}

static const std::vector<Point> &largest(const std::vector<std::vector<Point>> &found)
{
    return *std::max_element(found.begin(), found.end(), [](const std::vector<Point> &a, const std::vector<Point> &b) {
        return contourArea(a) < contourArea(b);
    });
}

// The region's four corners on pixel edges (a minAreaRect runs through pixel centres), in order.
static void corners(const std::vector<Point> &region, MPoint out[4], float *angle)
{
    RotatedRect r = minAreaRect(region);
    r.size += Size2f(1, 1);
    Point2f p[4];
    r.points(p);
    order(p);
    for (int i = 0; i < 4; i++) out[i] = {(int)std::floor(p[i].x + 0.5f), (int)std::floor(p[i].y + 0.5f)};
    if (angle) *angle = r.angle;
}

// Lighting evened out: each channel divided by its background (closed over marks smaller than a
// quarter of the page), so paper turns white.
static void flatten(Mat m)
{
    std::vector<Mat> ch;
    split(m, ch);
    int k = std::max(15, std::min(m.cols, m.rows) / 4) | 1;
    for (auto &c : ch) {
        Mat bg;
        morphologyEx(c, bg, MORPH_CLOSE, getStructuringElement(MORPH_RECT, Size(k, k)));
        divide(c, bg, c, 255);
    }
    merge(ch, m);
}

EXPORT int mcvInit(const char *key)
{
    return 0;
}

EXPORT MImage *mcvLoadImage(const char *path)
{
    return safe<MImage *>(nullptr, [&] { return path ? wrap(imread(path, IMREAD_COLOR)) : nullptr; });
}

EXPORT int mcvSaveImage(const char *path, MImage *image, int x, int y, int jpgQuanlity, int bBW)
{
    return safe(0, [&] {
        if (!path || !image) return 0;
        Mat m = view(image);
        if (bBW) threshold(grey(m), m, 0, 255, THRESH_BINARY | THRESH_OTSU);
        std::string ext = std::strrchr(path, '.') ? std::strrchr(path, '.') : "";
        std::transform(ext.begin(), ext.end(), ext.begin(), ::tolower);
        bool dpi = x > 0 && y > 0;
        std::vector<int> params = {IMWRITE_JPEG_QUALITY, jpgQuanlity};
        if (dpi) params.insert(params.end(), {IMWRITE_TIFF_RESUNIT, 2, IMWRITE_TIFF_XDPI, x, IMWRITE_TIFF_YDPI, y});
        std::vector<uchar> buf;
        if (!imencode(ext, m, buf, params)) return 0;
        if (dpi && buf.size() > 54 && !std::memcmp(&buf[6], "JFIF", 4)) {
            uchar density[] = {1, (uchar)(x >> 8), (uchar)x, (uchar)(y >> 8), (uchar)y};
            std::memcpy(&buf[13], density, 5);
        }
        if (dpi && buf.size() > 54 && buf[0] == 'B' && buf[1] == 'M') {
            int perMetre[] = {(int)std::lround(x / 0.0254), (int)std::lround(y / 0.0254)};
            std::memcpy(&buf[38], perMetre, 8);
        }
        FILE *f = std::fopen(path, "wb");
        if (!f) return 0;
        bool written = std::fwrite(buf.data(), 1, buf.size(), f) == buf.size();
        return (std::fclose(f) == 0 && written) ? 1 : 0;
    });
}

EXPORT void mcvReleaseImage1(MImage *image)
{
    if (!image) return;
    delete[] image->Data;
    delete image;
}

EXPORT MImage *mcvClone(MImage *image)
{
    return image ? wrap(view(image)) : nullptr;
}

EXPORT MImage *mcvResize(MImage *image, int width, int height, float radio, int type)
{
    return safe<MImage *>(nullptr, [&] {
        Mat out;
        if (radio != 0) resize(view(image), out, Size(), radio, radio, INTER_AREA);
        else resize(view(image), out, Size(width, height), 0, 0, INTER_AREA);
        return wrap(type > 0 ? bgr(out) : grey(out));
    });
}

EXPORT MImage *mcvRotateImage(MImage *image, float angle)
{
    return safe<MImage *>(nullptr, [&] {
        Mat src = view(image), out;
        Point2f c((src.cols - 1) / 2.0f, (src.rows - 1) / 2.0f);
        Mat turn = getRotationMatrix2D(c, angle, 1.0);
        double a = angle * CV_PI / 180, cs = std::fabs(std::cos(a)), sn = std::fabs(std::sin(a));
        int w = (int)std::lround(src.cols * cs + src.rows * sn), h = (int)std::lround(src.cols * sn + src.rows * cs);
        turn.at<double>(0, 2) += (w - 1) / 2.0 - c.x;
        turn.at<double>(1, 2) += (h - 1) / 2.0 - c.y;
        warpAffine(src, out, turn, Size(w, h), INTER_LINEAR, BORDER_REPLICATE);
        return wrap(out);
    });
}

EXPORT MImage *mcvCutR2(MImage *image, MRectR *rect)
{
    return safe<MImage *>(nullptr, [&] { return wrap(warpQuad(view(image), rect->Points)); });
}

EXPORT MImage *mcvKeystoneCorrection(MImage *image, MPoint *points)
{
    return safe<MImage *>(nullptr, [&] { return wrap(warpQuad(view(image), points)); });
}

EXPORT int mcvDetectRect(MImage *image, float *angle, MPoint *points, MRectR *rect)
{
    return safe(0, [&] {
        auto found = regions(view(image));
        *angle = 0;
        std::memset(points, 0, 4 * sizeof(MPoint));
        if (found.empty()) return 0;
        corners(largest(found), points, angle);
        if (rect) { std::memcpy(rect->Points, points, 4 * sizeof(MPoint)); rect->Angle = *angle; }
        return 1;
    });
}

EXPORT int mcvDetectRectMulti2(MImage *image, char *sb, MRectR *rect)
{
    return safe(-1, [&] {
        const size_t capacity = 1024;
        std::string text;
        int count = 0;
        for (auto &region : regions(view(image))) {
            MPoint p[4];
            corners(region, p, nullptr);
            char item[128];
            std::snprintf(item, sizeof item, "%s%d,%d,%d,%d,%d,%d,%d,%d", count ? "," : "", p[0].X, p[0].Y, p[1].X, p[1].Y, p[2].X, p[2].Y, p[3].X, p[3].Y);
            if (text.size() + std::strlen(item) >= capacity) break;
            text += item;
            count++;
        }
        std::memcpy(sb, text.c_str(), text.size() + 1);
        return count;
    });
}

// One of mcvPSEffectEx's effects on a 3-channel region; false for a type it doesn't know.
static bool effect(Mat &c, int nType)
{
    Mat g = grey(c), t;
    std::vector<Mat> ch;
    switch (nType) {
    case 3: // Painterly: smoothed into patches of colour, darkened
        medianBlur(c, c, 7);
        c.convertTo(c, -1, 0.8, -10);
        return true;
    case 4: // Nostalgia: sepia
        transform(c, c, Matx33f(0.131f, 0.534f, 0.272f, 0.168f, 0.686f, 0.349f, 0.189f, 0.769f, 0.393f));
        return true;
    case 5: // Sketch: colour dodge of the grey image with its blurred negative
        GaussianBlur(255 - g, t, Size(21, 21), 0);
        divide(g, 255 - t, g, 256);
        cvtColor(g, c, COLOR_GRAY2BGR);
        return true;
    case 6: { // GlowingEdge: bright edges on black
        Mat dx, dy;
        Sobel(g, dx, CV_16S, 1, 0);
        Sobel(g, dy, CV_16S, 0, 1);
        convertScaleAbs(dx, dx);
        convertScaleAbs(dy, dy);
        add(dx, dy, g);
        cvtColor(g, c, COLOR_GRAY2BGR);
        return true;
    }
    case 7: // ColdBlue: more blue, less red
        split(c, ch);
        ch[0].convertTo(ch[0], -1, 1.15, 30);
        ch[2].convertTo(ch[2], -1, 0.8, 0);
        merge(ch, c);
        return true;
    case 9: // Blurry
        GaussianBlur(c, c, Size(15, 15), 0);
        return true;
    case 10: // Negative
        bitwise_not(c, c);
        return true;
    default:
        return false;
    }
}

static double percentile(const Mat &ch, double q)
{
    std::vector<uchar> v(ch.begin<uchar>(), ch.end<uchar>());
    std::nth_element(v.begin(), v.begin() + (size_t)(q * (v.size() - 1)), v.end());
    return v[(size_t)(q * (v.size() - 1))];
}

EXPORT MImage *mcvGrayStyle(MImage *image)
{
    return safe<MImage *>(nullptr, [&] { return wrap(grey(view(image))); });
}

EXPORT MImage *mcvAdaptiveThreshold2(MImage *image)
{
    return safe<MImage *>(nullptr, [&] {
        Mat out;
        adaptiveThreshold(grey(view(image)), out, 255, ADAPTIVE_THRESH_GAUSSIAN_C, THRESH_BINARY, 31, 10);
        return wrap(out);
    });
}

EXPORT int mcvPSEffectEx(MImage *image, int nType, MRect rect)
{
    return safe(0, [&] {
        Mat m = view(image), region = m(clip(m, rect.Left, rect.Top, rect.Right, rect.Bottom));
        bool done = false;
        if (!region.empty()) onBgr(region, [&](Mat &c) { done = effect(c, nType); });
        return done ? 1 : 0;
    });
}

EXPORT int mcvPSEffectEx2(MImage *image, int nType, MRect *rects, int arrLen)
{
    return safe(0, [&] {
        if (nType != 8) return 0;
        const int block = 10;
        Mat m = view(image);
        for (int i = 0; i < arrLen; i++) {
            Mat region = m(clip(m, rects[i].Left, rects[i].Top, rects[i].Right, rects[i].Bottom));
            for (int y = 0; y < region.rows; y += block)
                for (int x = 0; x < region.cols; x += block) {
                    Mat cell = region(Rect(x, y, std::min(block, region.cols - x), std::min(block, region.rows - y)));
                    cell.setTo(mean(cell));
                }
        }
        return 1;
    });
}

EXPORT int mcvEnhancement3In1(MImage *image, int type, int prm)
{
    return safe(0, [&] {
        Mat m = view(image);
        if ((type != 10 && type != 20) || m.channels() != 3) return 0;
        std::vector<Mat> ch;
        split(m, ch);
        Mat from = ch[type == 10 ? 2 : 0];
        merge(std::vector<Mat>{from, from, from}, m);
        return 1;
    });
}

EXPORT int mcvColorEnhance(MImage *image, int type)
{
    return safe(0, [&] {
        std::vector<Mat> ch;
        split(view(image), ch);
        for (auto &c : ch) c.convertTo(c, -1, 255.0 / std::max(1.0, percentile(c, 0.9)));
        merge(ch, view(image));
        return 1;
    });
}

EXPORT int mcvDocumentEnhance(MImage *image)
{
    return safe(0, [&] {
        Mat m = view(image);
        flatten(m);
        m.convertTo(m, -1, 1.2, -51);
        return 1;
    });
}

EXPORT MImage *mcvBillDocumentEnhance(MImage *image)
{
    return safe<MImage *>(nullptr, [&] {
        Mat g = grey(view(image));
        flatten(g);
        g.convertTo(g, -1, 1.5, -127.5);
        return wrap(g);
    });
}

EXPORT int mcvBrightBalance(MImage *image, int preprocessType)
{
    return safe(0, [&] { flatten(view(image)); return 1; });
}

EXPORT void mcvColorDropout(MImage *image, int indexOfHue, int scopeRadius)
{
    safe(0, [&] {
        Mat m = view(image), hsv;
        if (m.channels() != 3) return 0;
        cvtColor(m, hsv, COLOR_BGR2HSV);
        Mat mask(m.size(), CV_8U);
        for (int y = 0; y < m.rows; y++)
            for (int x = 0; x < m.cols; x++) {
                Vec3b p = hsv.at<Vec3b>(y, x);
                int d = ((p[0] * 2 - indexOfHue) % 360 + 360) % 360;
                mask.at<uchar>(y, x) = p[1] > 60 && p[2] > 60 && std::min(d, 360 - d) <= scopeRadius ? 255 : 0;
            }
        m.setTo(Scalar::all(255), mask);
        return 1;
    });
}

EXPORT MImage *mcvBookStretch_Enhance(MImage *image)
{
    return safe<MImage *>(nullptr, [&] {
        Mat out;
        threshold(grey(view(image)), out, 0, 255, THRESH_BINARY | THRESH_OTSU);
        return wrap(out);
    });
}

EXPORT int mcvFillBorder(MImage *image, int offsetNum, int mappingScope, int isColorFill, int nR, int nG, int nB)
{
    return safe(0, [&] {
        Mat m = view(image);
        int o = std::min(offsetNum, std::min(m.cols, m.rows) / 2);
        Scalar c = colour(m, nR, nG, nB);
        if (o <= 0) return 0;
        m(Rect(0, 0, m.cols, o)).setTo(c);
        m(Rect(0, m.rows - o, m.cols, o)).setTo(c);
        m(Rect(0, 0, o, m.rows)).setTo(c);
        m(Rect(m.cols - o, 0, o, m.rows)).setTo(c);
        return 1;
    });
}

EXPORT int mcvPunchHold(MImage *image, int isCircularHole, int isColorFill, int nR, int nG, int nB)
{
    return safe(0, [&] {
        Mat m = view(image), dark;
        threshold(grey(m), dark, 100, 255, THRESH_BINARY_INV);
        std::vector<std::vector<Point>> found;
        findContours(dark, found, RETR_EXTERNAL, CHAIN_APPROX_NONE);
        for (auto &c : found) {
            Point2f centre;
            float radius;
            minEnclosingCircle(c, centre, radius);
            double perimeter = arcLength(c, true), roundness = perimeter > 0 ? 4 * CV_PI * contourArea(c) / (perimeter * perimeter) : 0;
            bool nearEdge = centre.x < 0.15 * m.cols || centre.x > 0.85 * m.cols || centre.y < 0.15 * m.rows || centre.y > 0.85 * m.rows;
            // A hole is solid; the ring of a letter such as "o" encloses paper.
            Rect box = boundingRect(c);
            Mat inside = Mat::zeros(box.size(), CV_8U);
            drawContours(inside, std::vector<std::vector<Point>>{c}, 0, 255, FILLED, LINE_8, noArray(), INT_MAX, -box.tl());
            bool solid = mean(dark(box), inside)[0] > 0.8 * 255;
            if (nearEdge && solid && radius >= 3 && radius <= std::min(m.cols, m.rows) / 8.0 && (!isCircularHole || roundness > 0.7))
                circle(m, centre, (int)std::ceil(radius) + 2, colour(m, nR, nG, nB), FILLED);
        }
        return 1;
    });
}

EXPORT MImage *mcvWaterMark2(MImage *src, const char *content, const char *font, int fontSize, int colorR, int colorG, int colorB, float transparent, int layout)
{
    return safe<MImage *>(nullptr, [&] {
        Mat out = view(src).clone();
        std::string text = content ? content : "";
        if (text.empty() || fontSize <= 0) return wrap(out);
        int face = FONT_HERSHEY_SIMPLEX, base = 0, thickness = std::max(1, fontSize / 10), margin = std::max(4, fontSize / 4);
        double scale = fontSize / (double)getTextSize(text, face, 1.0, 1, &base).height;
        Size size = getTextSize(text, face, scale, thickness, &base);
        Point origin((out.cols - size.width) / 2, (out.rows + size.height) / 2);
        if (layout == 0) origin = Point(margin, margin + size.height);
        if (layout == 3) origin = Point(out.cols - margin - size.width, out.rows - margin - base);
        Mat mask = Mat::zeros(out.size(), CV_8U), alpha, front, back;
        putText(mask, text, origin, face, scale, Scalar(255), thickness, LINE_AA);
        if (layout == 2) warpAffine(mask, mask, getRotationMatrix2D(Point2f(out.cols / 2.0f, out.rows / 2.0f), 45, 1.0), mask.size());
        mask.convertTo(alpha, CV_32F, transparent / 255.0 / 255.0);
        if (out.channels() == 3) cvtColor(alpha, alpha, COLOR_GRAY2BGR);
        Mat(out.size(), out.type(), colour(out, colorR, colorG, colorB)).convertTo(front, CV_32F);
        out.convertTo(back, CV_32F);
        Mat blended = back.mul(Scalar::all(1.0) - alpha) + front.mul(alpha);
        blended.convertTo(out, CV_8U);
        return wrap(out);
    });
}

// The top and bottom edges of the page that stands out from the background, column by column.
static void landmarks(const Mat &page, MBookInfo *info)
{
    info->TopCount = info->BottomCount = info->TopControlCount = info->BottomControlCount = 0;
    auto found = regions(page);
    if (found.empty()) return;
    Mat mask = Mat::zeros(page.size(), CV_8U);
    drawContours(mask, std::vector<std::vector<Point>>{largest(found)}, 0, Scalar(255), FILLED);
    std::vector<Vec3i> columns;
    for (int x = 0; x < mask.cols; x++) {
        int top = -1, bottom = -1;
        for (int y = 0; y < mask.rows; y++)
            if (mask.at<uchar>(y, x)) { if (top < 0) top = y; bottom = y; }
        if (top >= 0) columns.push_back(Vec3i(x, top, bottom));
    }
    int n = (int)std::min<size_t>(columns.size(), 5000);
    for (int i = 0; i < n; i++) {
        Vec3i c = columns[(size_t)i * columns.size() / n];
        info->Top[i] = {c[0], c[1]};
        info->Bottom[i] = {c[0], c[2]};
    }
    info->TopCount = info->BottomCount = n;
}

// An edge's row at column x, linear between its landmarks.
static float edgeAt(const MPoint *p, int n, float x)
{
    int i = (int)(std::lower_bound(p, p + n, x, [](const MPoint &a, float v) { return a.X < v; }) - p);
    if (i == 0) return (float)p[0].Y;
    if (i == n) return (float)p[n - 1].Y;
    return p[i - 1].Y + (p[i].Y - p[i - 1].Y) * (x - p[i - 1].X) / (float)(p[i].X - p[i - 1].X);
}

static const MBookInfo *withCounts(const MBookInfo *a, const MBookInfo *b)
{
    if (a && a->TopCount > 0 && a->BottomCount > 0) return a;
    return b && b->TopCount > 0 && b->BottomCount > 0 ? b : nullptr;
}

// Skin-coloured areas in the band along the page's outer edge painted in the page's colour.
static void removeFinger(Mat page, bool isLeft)
{
    if (page.channels() != 3) return;
    Mat ycrcb, skin, band = Mat::zeros(page.size(), CV_8U);
    cvtColor(page, ycrcb, COLOR_BGR2YCrCb);
    inRange(ycrcb, Scalar(60, 135, 85), Scalar(255, 180, 135), skin);
    int w = std::max(1, page.cols / 5);
    band(Rect(isLeft ? 0 : page.cols - w, 0, w, page.rows)).setTo(255);
    skin &= band;
    dilate(skin, skin, getStructuringElement(MORPH_ELLIPSE, Size(5, 5)));
    page.setTo(mean(page, ~skin), skin);
}

EXPORT void mcvBookStretch_Getlandamarks(MImage *src_left, MImage *src_right, MBookInfo *left, MBookInfo *right, int isShortArm)
{
    safe(0, [&] {
        if (src_left && left) landmarks(view(src_left), left);
        if (src_right && right) landmarks(view(src_right), right);
        return 0;
    });
}

EXPORT MImage *mcvBookStretch_landamarksStretch(MImage *src_left, MImage *src_right, MBookInfo *left_old, MBookInfo *left, MBookInfo *right_old, MBookInfo *right, int type)
{
    return safe<MImage *>(nullptr, [&] {
        bool isLeft = src_left != nullptr;
        MImage *page = isLeft ? src_left : src_right;
        const MBookInfo *info = isLeft ? withCounts(left_old, left) : withCounts(right_old, right);
        if (!info || !page) return (MImage *)nullptr;
        int n = std::min(info->TopCount, info->BottomCount), x0 = info->Top[0].X, width = info->Top[n - 1].X - x0 + 1, height = 1;
        for (int i = 0; i < n; i++) height = std::max(height, info->Bottom[i].Y - info->Top[i].Y + 1);
        Mat mapX(height, width, CV_32F), mapY(height, width, CV_32F), out;
        for (int x = 0; x < width; x++) {
            float top = edgeAt(info->Top, info->TopCount, (float)(x0 + x)), bottom = edgeAt(info->Bottom, info->BottomCount, (float)(x0 + x));
            for (int y = 0; y < height; y++) {
                mapX.at<float>(y, x) = (float)(x0 + x);
                mapY.at<float>(y, x) = height > 1 ? top + (bottom - top) * y / (height - 1) : top;
            }
        }
        remap(view(page), out, mapX, mapY, INTER_LINEAR, BORDER_REPLICATE);
        if (type) removeFinger(out, isLeft);
        return wrap(out);
    });
}
