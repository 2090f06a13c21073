/*
 * Stand-in for the native library nmath_native_x64.dll / nmath_native_x86.dll, which is not served.
 * The standard BLAS/LAPACK symbols come from Debian's libblas/liblapack, linked into this object;
 * FFT work goes to Debian's FFTW. This file holds only the entry points those libraries don't give
 * in the form the kernels call them.
 */
#include <complex.h>
#include <math.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>

typedef float complex fcomplex;
typedef double complex dcomplex;

/* Nothing is buffered here. */
void MKL_FreeBuffers(void) {}

/* LAPACK's and BLAS's error handler, which Debian's liblapack and libblas call under this name:
 * reports the bad argument and returns, so the routine hands its negative info to the caller
 * instead of the process ending. */
void xerbla_(const char *name, const int *info, size_t len)
{ fprintf(stderr, "%.*s: parameter %d had an illegal value\n", (int)len, name, *info); }

/* ---- Level-1 BLAS in the callers' form ------------------------------------------------------ */

/* The callers pass the address of the result first; the CBLAS *_sub forms take it last. These
 * can't be exported as cdotc_ and so on: Debian's liblapack calls those names in the Fortran form
 * and would bind to these. Each kernel's <assembly>.dll.config maps the callers' names here. */
void cblas_cdotc_sub(int n, const void *x, int incx, const void *y, int incy, void *dot);
void cblas_cdotu_sub(int n, const void *x, int incx, const void *y, int incy, void *dot);
void cblas_zdotc_sub(int n, const void *x, int incx, const void *y, int incy, void *dot);
void cblas_zdotu_sub(int n, const void *x, int incx, const void *y, int incy, void *dot);

void nmath_cdotc_(fcomplex *r, const int *n, const fcomplex *x, const int *incx, const fcomplex *y, const int *incy)
{ cblas_cdotc_sub(*n, x, *incx, y, *incy, r); }
void nmath_cdotu_(fcomplex *r, const int *n, const fcomplex *x, const int *incx, const fcomplex *y, const int *incy)
{ cblas_cdotu_sub(*n, x, *incx, y, *incy, r); }
void nmath_zdotc_(dcomplex *r, const int *n, const dcomplex *x, const int *incx, const dcomplex *y, const int *incy)
{ cblas_zdotc_sub(*n, x, *incx, y, *incy, r); }
void nmath_zdotu_(dcomplex *r, const int *n, const dcomplex *x, const int *incx, const dcomplex *y, const int *incy)
{ cblas_zdotu_sub(*n, x, *incx, y, *incy, r); }

/* 1-based index of the first element of least magnitude (|re| + |im| for complex, as i?amax_);
 * 0 when n or incx is not positive. */
#define AMIN(name, T, MAG)                                                         \
    int name(const int *n, const T *x, const int *incx)                           \
    {                                                                              \
        int best = 0;                                                              \
        double min = 0;                                                            \
        if (*incx <= 0) return 0;                                                  \
        for (int i = 0; i < *n; i++) {                                             \
            double m = MAG(x[(long)i * *incx]);                                    \
            if (i == 0 || m < min) { min = m; best = i + 1; }                      \
        }                                                                          \
        return best;                                                               \
    }
#define REAL_MAG(v) fabs((double)(v))
#define CPLX_MAG(v) (fabs((double)creal(v)) + fabs((double)cimag(v)))
AMIN(isamin_, float, REAL_MAG)
AMIN(idamin_, double, REAL_MAG)
AMIN(icamin_, fcomplex, CPLX_MAG)
AMIN(izamin_, dcomplex, CPLX_MAG)

/* ---- Element-wise vector math --------------------------------------------------------------- */

#define BINARY(name, T, OP)                                                        \
    void name(int n, const T *a, const T *b, T *r)                                 \
    { for (int i = 0; i < n; i++) r[i] = a[i] OP b[i]; }
#define ALL_BINARY(P, T) BINARY(P##Div, T, /) BINARY(P##Mul, T, *) BINARY(P##Sub, T, -)
ALL_BINARY(vs, float)
ALL_BINARY(vd, double)
ALL_BINARY(vc, fcomplex)
ALL_BINARY(vz, dcomplex)

#define UNARY(name, T, F)                                                          \
    void name(int n, const T *a, T *y)                                             \
    { for (int i = 0; i < n; i++) y[i] = F(a[i]); }
UNARY(vsExp, float, expf)   UNARY(vsLn, float, logf)   UNARY(vsCos, float, cosf)
UNARY(vdExp, double, exp)   UNARY(vdLn, double, log)   UNARY(vdCos, double, cos)
UNARY(vcExp, fcomplex, cexpf) UNARY(vcLn, fcomplex, clogf) UNARY(vcCos, fcomplex, ccosf)
UNARY(vzExp, dcomplex, cexp)  UNARY(vzLn, dcomplex, clog)  UNARY(vzCos, dcomplex, ccos)

void vddiv(const int *n, const double *a, const double *b, double *y) { vdDiv(*n, a, b, y); }

/* Gather n elements at stride inc into y, and scatter them back. */
void vsPackI(int n, const float *a, int inc, float *y) { for (int i = 0; i < n; i++) y[i] = a[(long)i * inc]; }
void vdPackI(int n, const double *a, int inc, double *y) { for (int i = 0; i < n; i++) y[i] = a[(long)i * inc]; }
void vsUnpackI(int n, const float *a, float *y, int inc) { for (int i = 0; i < n; i++) y[(long)i * inc] = a[i]; }
void vdUnpackI(int n, const double *a, double *y, int inc) { for (int i = 0; i < n; i++) y[(long)i * inc] = a[i]; }

/* ---- Random streams: a seeded splitmix64 generator ------------------------------------------ */

typedef struct { uint64_t state; } stream_t;

static double next_uniform(stream_t *s)
{
    uint64_t z = (s->state += 0x9E3779B97F4A7C15ull);
    z = (z ^ (z >> 30)) * 0xBF58476D1CE4E5B9ull;
    z = (z ^ (z >> 27)) * 0x94D049BB133111EBull;
    z ^= z >> 31;
    return (z >> 11) * (1.0 / 9007199254740992.0); /* [0, 1) */
}

int vslNewStream(void **stream, int brng, unsigned int seed)
{
    stream_t *s = malloc(sizeof *s);
    if (!s) return -1;
    s->state = seed;
    *stream = s;
    return 0;
}

int vslDeleteStream(void **stream)
{
    free(*stream);
    *stream = NULL;
    return 0;
}

/* Uniform on [a, b). */
int vdRngUniform(int method, void *stream, int n, double *r, double a, double b)
{
    for (int i = 0; i < n; i++) r[i] = a + (b - a) * next_uniform(stream);
    return 0;
}

/* Normal with mean a and deviation sigma (Box-Muller). */
int vdRngGaussian(int method, void *stream, int n, double *r, double a, double sigma)
{
    for (int i = 0; i < n; i++) {
        double u = 1.0 - next_uniform(stream), v = next_uniform(stream);
        r[i] = a + sigma * sqrt(-2.0 * log(u)) * cos(2.0 * M_PI * v);
    }
    return 0;
}
