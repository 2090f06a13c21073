/*
 * Stand-in's one-dimensional convolution and correlation tasks, computed as direct sums:
 *   convolution  z[i] = sum_j x[j] y[i - j]
 *   correlation  z[i] = sum_j x[j] y[i - (xshape - 1) + j]
 * so that zshape = xshape + yshape - 1 gives the full result. Element i of a strided vector with a
 * negative stride sits (n - 1 - i) * |stride| above the pointer the caller passes, which is the
 * lowest address used. A task made "X" keeps a copy of x from its creation.
 */
#include <complex.h>
#include <stdlib.h>
#include <string.h>

enum { MODE_AUTO = 0, MODE_DIRECT = 1, MODE_FFT = 2 };
enum { PRECISION_SINGLE = 1, PRECISION_DOUBLE = 2 };
/* The stand-in's status codes: 0 is success. */
enum { OK = 0, BAD_TASK = -1, BAD_MODE = -2, BAD_SHAPE = -3, BAD_STRIDE = -4, BAD_PRECISION = -5,
       NO_MEMORY = -6, NO_X = -7 };

typedef struct {
    int kind, mode, precision, correlation;
    int xshape, yshape, zshape;
    void *x; /* x given at creation, contiguous; NULL when x comes with each run */
} task;

static long at(long i, long n, int stride) { return stride < 0 ? (n - 1 - i) * -(long)stride : i * (long)stride; }

static int new_task(task **out, int kind, size_t size, int correlation, int mode, int xshape,
                    int yshape, int zshape, const char *x, int xstride)
{
    *out = NULL;
    if (mode != MODE_AUTO && mode != MODE_DIRECT && mode != MODE_FFT) return BAD_MODE;
    if (xshape < 1 || yshape < 1 || zshape < 1) return BAD_SHAPE;
    if (x && xstride == 0) return BAD_STRIDE;
    task *t = calloc(1, sizeof *t);
    if (!t) return NO_MEMORY;
    *t = (task){ kind, mode, PRECISION_DOUBLE, correlation, xshape, yshape, zshape, NULL };
    if (x) {
        if (!(t->x = malloc(size * xshape))) { free(t); return NO_MEMORY; }
        for (long i = 0; i < xshape; i++)
            memcpy((char *)t->x + i * size, x + at(i, xshape, xstride) * size, size);
    }
    *out = t;
    return OK;
}

#define KERNEL(T, K)                                                                          \
    static int run_##K(task *t, const T *x, int xs, const T *y, int ys, T *z, int zs)         \
    {                                                                                         \
        if (!t || t->kind != #K[0]) return BAD_TASK;                                          \
        if (!x) return NO_X;                                                                  \
        if (xs == 0 || ys == 0 || zs == 0) return BAD_STRIDE;                                 \
        long nx = t->xshape, ny = t->yshape, shift = t->correlation ? nx - 1 : 0;             \
        for (long i = 0; i < t->zshape; i++) {                                                \
            T sum = 0;                                                                        \
            for (long j = 0; j < nx; j++) {                                                   \
                long k = t->correlation ? i - shift + j : i - j;                              \
                if (k >= 0 && k < ny) sum += x[at(j, nx, xs)] * y[at(k, ny, ys)];             \
            }                                                                                 \
            z[at(i, t->zshape, zs)] = sum;                                                    \
        }                                                                                     \
        return OK;                                                                            \
    }
KERNEL(double, d)
KERNEL(float, s)
KERNEL(double complex, z)
KERNEL(float complex, c)

/* The entry points under the callers' names: NEW(name, kind, correlation) and so on. */
#define NEW(name, T, K, corr)                                                                 \
    int name(task **t, int mode, int xshape, int yshape, int zshape)                          \
    { return new_task(t, #K[0], sizeof(T), corr, mode, xshape, yshape, zshape, NULL, 1); }
#define NEWX(name, T, K, corr)                                                                \
    int name(task **t, int mode, int xshape, int yshape, int zshape, const T *x, int xstride) \
    { return new_task(t, #K[0], sizeof(T), corr, mode, xshape, yshape, zshape, (const char *)x, xstride); }
#define EXEC(name, T, K)                                                                      \
    int name(task *t, const T *x, int xs, const T *y, int ys, T *z, int zs)                   \
    { return run_##K(t, x, xs, y, ys, z, zs); }
#define EXECX(name, T, K)                                                                     \
    int name(task *t, const T *y, int ys, T *z, int zs)                                       \
    { return run_##K(t, t ? t->x : NULL, 1, y, ys, z, zs); }

NEW(NewConvTask1d, double, d, 0)          NEWX(NewConvTaskX1d, double, d, 0)
EXEC(Execute1DConvTask, double, d)        EXECX(ExecuteX1DConvTask, double, d)
NEW(NewConvTask1s, float, s, 0)           NEWX(NewConvTaskX1s, float, s, 0)
EXEC(sExecute1DConvTask, float, s)        EXECX(sExecuteX1DConvTask, float, s)
NEW(NewConvTask1z, double complex, z, 0)  NEWX(NewConvTaskX1z, double complex, z, 0)
EXEC(Execute1DConvTaskz, double complex, z) EXECX(ExecuteX1DConvTaskz, double complex, z)
NEW(NewConvTask1c, float complex, c, 0)   NEWX(NewConvTaskX1c, float complex, c, 0)
EXEC(sExecute1DConvTaskc, float complex, c) EXECX(sExecuteX1DConvTaskc, float complex, c)

NEW(NewCorrTask1d, double, d, 1)          NEWX(NewCorrTaskX1d, double, d, 1)
EXEC(ExecuteCorrTask1Dd, double, d)       EXECX(ExecuteCorrTaskX1Dd, double, d)
NEW(NewCorrTask1s, float, s, 1)           NEWX(NewCorrTaskX1s, float, s, 1)
EXEC(ExecuteCorrTask1Ds, float, s)        EXECX(ExecuteCorrTaskX1Ds, float, s)
NEW(NewCorrTask1z, double complex, z, 1)  NEWX(NewCorrTaskX1z, double complex, z, 1)
EXEC(ExecuteCorrTask1Dz, double complex, z) EXECX(ExecuteCorrTaskX1Dz, double complex, z)
NEW(NewCorrTask1c, float complex, c, 1)   NEWX(NewCorrTaskX1c, float complex, c, 1)
EXEC(ExecuteCorrTask1Dc, float complex, c) EXECX(ExecuteCorrTaskX1Dc, float complex, c)

/* The internal precision is recorded; the sums are taken in the task's own type either way. */
int SetPrecision(task *t, int precision)
{
    if (!t) return BAD_TASK;
    if (precision != PRECISION_SINGLE && precision != PRECISION_DOUBLE) return BAD_PRECISION;
    t->precision = precision;
    return OK;
}

static int delete_task(task **t)
{
    if (!t || !*t) return BAD_TASK;
    free((*t)->x);
    free(*t);
    *t = NULL;
    return OK;
}

int ConvDeleteTask(task **t) { return delete_task(t); }
int CorrDeleteTask(task **t) { return delete_task(t); }
