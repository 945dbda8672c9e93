/*
 * Stand-in for the maker's poly2tri DLL (poly2triX64.dll / poly2triX32.dll),
 * as ZAN.DrawFillPolyline calls it: Fill(points, len, &count) triangulates the
 * simple polygon by ear clipping, sets count to the number of triangles and
 * returns 3 x count points of two doubles, kept until the next call.
 */
#include <stdlib.h>

typedef struct { double x, y; } P;

static P *out;

static double cross(P o, P a, P b)
{
    return (a.x - o.x) * (b.y - o.y) - (a.y - o.y) * (b.x - o.x);
}

/* p inside or on the triangle abc (counter-clockwise) */
static int inside(P p, P a, P b, P c)
{
    return cross(a, b, p) >= 0 && cross(b, c, p) >= 0 && cross(c, a, p) >= 0;
}

P *Fill(P *v, int len, int *count)
{
    int *idx, n = len, i, k, t = 0, guard;
    double area = 0;
    *count = 0;
    free(out);
    out = NULL;
    if (len < 3) return NULL;
    idx = malloc(sizeof(int) * len);
    out = malloc(sizeof(P) * 3 * (len - 2));
    for (i = 0; i < len; i++) area += cross((P){0, 0}, v[i], v[(i + 1) % len]);
    for (i = 0; i < len; i++) idx[i] = area >= 0 ? i : len - 1 - i;   /* counter-clockwise order */
    for (i = 0, guard = 0; n > 3 && guard < 2 * n; guard++, i = (i + 1) % n) {
        P a = v[idx[(i + n - 1) % n]], b = v[idx[i]], c = v[idx[(i + 1) % n]];
        int ear = cross(a, b, c) > 0;
        for (k = 0; ear && k < n; k++) {
            P q = v[idx[k]];
            if (k != i && k != (i + n - 1) % n && k != (i + 1) % n && inside(q, a, b, c)) ear = 0;
        }
        if (!ear) continue;
        out[t++] = a; out[t++] = b; out[t++] = c;
        for (k = i; k < n - 1; k++) idx[k] = idx[k + 1];
        n--;
        guard = 0;
        i = (i + n - 1) % n;
    }
    if (n == 3) { out[t++] = v[idx[0]]; out[t++] = v[idx[1]]; out[t++] = v[idx[2]]; }
    free(idx);
    *count = t / 3;
    return out;
}
