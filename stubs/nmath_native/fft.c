/*
 * Stand-in's FFT descriptor API (the Dfti* entry points the kernels call), with Debian's FFTW
 * doing the transforms. Numbers are the native API's: configuration parameters, configuration
 * values and error classes as below. A descriptor describes its forward-domain data by an
 * (offset, stride) pair, a number of transforms and the distance between them; the conjugate-even
 * side of a real transform uses the same offset and stride in its own element units.
 */
#include <complex.h>
#include <fftw3.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

enum { FORWARD_DOMAIN = 0, DIMENSION = 1, LENGTHS = 2, PRECISION = 3, FORWARD_SCALE = 4,
       BACKWARD_SCALE = 5, NUMBER_OF_TRANSFORMS = 7, COMPLEX_STORAGE = 8, REAL_STORAGE = 9,
       CONJUGATE_EVEN_STORAGE = 10, PLACEMENT = 11, INPUT_STRIDES = 12, INPUT_DISTANCE = 14,
       PACKED_FORMAT = 21, COMMIT_STATUS = 22, FWD_DISTANCE = 58 };
enum { COMMITTED = 30, UNCOMMITTED = 31, COMPLEX = 32, REAL = 33, SINGLE = 35, DOUBLE = 36,
       COMPLEX_COMPLEX = 39, COMPLEX_REAL = 40, REAL_REAL = 42, INPLACE = 43, NOT_INPLACE = 44,
       CCS_FORMAT = 54, PACK_FORMAT = 55, PERM_FORMAT = 56, CCE_FORMAT = 57 };
enum { NO_ERROR = 0, MEMORY_ERROR = 1, INVALID_CONFIGURATION = 2, INCONSISTENT_CONFIGURATION = 3,
       BAD_DESCRIPTOR = 5, UNIMPLEMENTED = 6 };

#define MAX_DIM 7

typedef struct {
    int precision, domain, dimension, placement, committed, packed, ce_storage;
    long lengths[MAX_DIM];
    double forward_scale, backward_scale;
    long offset, stride, count, distance;
} descriptor;

long DftiCreateDescriptor(descriptor **handle, int precision, int domain, long dimension, intptr_t length)
{
    *handle = NULL;
    if ((precision != SINGLE && precision != DOUBLE) || (domain != REAL && domain != COMPLEX) ||
        dimension < 1 || dimension > MAX_DIM)
        return INVALID_CONFIGURATION;
    descriptor *d = calloc(1, sizeof *d);
    if (!d) return MEMORY_ERROR;
    d->precision = precision;
    d->domain = domain;
    d->dimension = (int)dimension;
    /* One dimension passes its length, more pass a pointer to int lengths. */
    for (int i = 0; i < dimension; i++) {
        d->lengths[i] = dimension == 1 ? (long)length : ((const int *)length)[i];
        if (d->lengths[i] < 1) { free(d); return INVALID_CONFIGURATION; }
    }
    d->placement = INPLACE;
    d->committed = UNCOMMITTED;
    d->packed = CCS_FORMAT;
    d->ce_storage = COMPLEX_REAL;
    d->forward_scale = d->backward_scale = 1.0;
    d->stride = d->count = 1;
    *handle = d;
    return NO_ERROR;
}

long DftiCopyDescriptor(descriptor *handle, descriptor **copy)
{
    if (!handle) return BAD_DESCRIPTOR;
    if (!(*copy = malloc(sizeof **copy))) return MEMORY_ERROR;
    **copy = *handle;
    return NO_ERROR;
}

long DftiFreeDescriptor(descriptor **handle)
{
    if (!*handle) return BAD_DESCRIPTOR;
    free(*handle);
    *handle = NULL;
    return NO_ERROR;
}

int DftiErrorClass(long status, int error_class) { return status == error_class; }

/* The value goes in the slot its parameter calls for: the scales in the double slot, the strides
 * as a pointer to the offset and one stride per dimension, of which the first is read, everything
 * else as an integer. */
long DftiSetValue(descriptor *d, int param, intptr_t value, double real_value)
{
    if (!d) return BAD_DESCRIPTOR;
    switch (param) {
    case FORWARD_SCALE: d->forward_scale = d->precision == SINGLE ? (float)real_value : real_value; break;
    case BACKWARD_SCALE: d->backward_scale = d->precision == SINGLE ? (float)real_value : real_value; break;
    case NUMBER_OF_TRANSFORMS: d->count = (long)value; break;
    case INPUT_DISTANCE: case FWD_DISTANCE: d->distance = (long)value; break;
    case PLACEMENT: d->placement = (int)value; break;
    case PACKED_FORMAT: d->packed = (int)value; break;
    case CONJUGATE_EVEN_STORAGE: d->ce_storage = (int)value; break;
    case INPUT_STRIDES: d->offset = ((const int *)value)[0]; d->stride = ((const int *)value)[1]; break;
    default: return INVALID_CONFIGURATION;
    }
    d->committed = UNCOMMITTED;
    return NO_ERROR;
}

/* Integers and settings are written as int; the scales in the descriptor's precision. */
long DftiGetValue(descriptor *d, int param, void *out)
{
    if (!d) return BAD_DESCRIPTOR;
    int *i = out;
    switch (param) {
    case FORWARD_DOMAIN: *i = d->domain; break;
    case DIMENSION: *i = d->dimension; break;
    case PRECISION: *i = d->precision; break;
    case FORWARD_SCALE: case BACKWARD_SCALE: {
        double s = param == FORWARD_SCALE ? d->forward_scale : d->backward_scale;
        if (d->precision == SINGLE) *(float *)out = (float)s; else *(double *)out = s;
        break;
    }
    case NUMBER_OF_TRANSFORMS: *i = (int)d->count; break;
    case INPUT_DISTANCE: case FWD_DISTANCE: *i = (int)d->distance; break;
    case PLACEMENT: *i = d->placement; break;
    case PACKED_FORMAT: *i = d->packed; break;
    case CONJUGATE_EVEN_STORAGE: *i = d->ce_storage; break;
    case COMMIT_STATUS: *i = d->committed; break;
    case INPUT_STRIDES: i[0] = (int)d->offset; i[1] = (int)d->stride; break;
    default: return INVALID_CONFIGURATION;
    }
    return NO_ERROR;
}

long DftiCommitDescriptor(descriptor *d)
{
    if (!d) return BAD_DESCRIPTOR;
    if (d->count < 1 || d->stride == 0 || d->distance < 0 ||
        (d->placement != INPLACE && d->placement != NOT_INPLACE))
        return INVALID_CONFIGURATION;
    if (d->domain == REAL && d->ce_storage != COMPLEX_COMPLEX) {
        if (d->packed == PERM_FORMAT || d->dimension > 1) return UNIMPLEMENTED;
        if (d->packed != CCS_FORMAT && d->packed != PACK_FORMAT && d->packed != CCE_FORMAT)
            return INCONSISTENT_CONFIGURATION;
    }
    d->committed = COMMITTED;
    return NO_ERROR;
}

/* ---- Transforms ---------------------------------------------------------------------------- */

static long product(const long *n, int dim) { long p = 1; while (dim--) p *= n[dim]; return p; }

/* Element k of a float or double array, real or complex. */
static double complex load(const void *base, long k, int single, int cplx)
{
    if (single) return cplx ? ((const float complex *)base)[k] : ((const float *)base)[k];
    return cplx ? ((const double complex *)base)[k] : ((const double *)base)[k];
}

static void store(void *base, long k, int single, int cplx, double complex v)
{
    if (single) { if (cplx) ((float complex *)base)[k] = v; else ((float *)base)[k] = creal(v); }
    else { if (cplx) ((double complex *)base)[k] = v; else ((double *)base)[k] = creal(v); }
}

/* How one side of the transform sits in memory: per signal `size` elements (complex or real). */
typedef struct { long size, distance; int cplx; } side;

static long address(const descriptor *d, const side *s, long t, long k)
{
    return d->offset + t * s->distance + k * d->stride;
}

static long compute(descriptor *d, void *in, void *out, int forward)
{
    if (!d) return BAD_DESCRIPTOR;
    if (d->committed != COMMITTED) return INCONSISTENT_CONFIGURATION;
    if (d->placement == INPLACE) out = in;

    int single = d->precision == SINGLE, dim = d->dimension, real = d->domain == REAL;
    long n = product(d->lengths, dim);
    long last = d->lengths[dim - 1], ce = n / last * (last / 2 + 1);
    /* The forward domain side, and the side the forward transform writes. */
    side fwd = { n, d->distance, !real }, bwd = fwd;
    int packed = real && d->ce_storage != COMPLEX_COMPLEX ? d->packed : CCE_FORMAT;
    if (real && packed == CCE_FORMAT) bwd = (side){ ce, ce * labs(d->stride), 1 };
    if (real && packed == CCS_FORMAT) bwd = (side){ 2 * ce, d->distance, 0 };
    const side *src = forward ? &fwd : &bwd, *dst = forward ? &bwd : &fwd;

    int dims[MAX_DIM];
    for (int i = 0; i < dim; i++) dims[i] = (int)d->lengths[i];
    double complex *c = fftw_malloc(sizeof *c * (real ? ce : n) * d->count);
    double *r = real ? fftw_malloc(sizeof *r * n * d->count) : NULL;
    if (!c || (real && !r)) { fftw_free(c); fftw_free(r); return MEMORY_ERROR; }
    memset(c, 0, sizeof *c * (real ? ce : n) * d->count);

    /* Gather every signal before anything is written, so in-place data is read whole. */
    for (long t = 0; t < d->count; t++) {
        for (long k = 0; k < src->size; k++) {
            double complex v = load(in, address(d, src, t, k), single, src->cplx);
            if (!real) c[t * n + k] = v;
            else if (forward) r[t * n + k] = creal(v);
            else if (packed == CCE_FORMAT) c[t * ce + k] = v;
            else if (packed == CCS_FORMAT) c[t * ce + k / 2] += (k % 2 ? I : 1) * creal(v);
            else /* PACK: r0, r1, i1, r2, i2, ... */ c[t * ce + (k + 1) / 2] += (k && k % 2 == 0 ? I : 1) * creal(v);
        }
    }

    fftw_plan plan;
    if (!real)
        plan = fftw_plan_many_dft(dim, dims, (int)d->count, (fftw_complex *)c, NULL, 1, (int)n,
                                  (fftw_complex *)c, NULL, 1, (int)n,
                                  forward ? FFTW_FORWARD : FFTW_BACKWARD, FFTW_ESTIMATE);
    else if (forward)
        plan = fftw_plan_many_dft_r2c(dim, dims, (int)d->count, r, NULL, 1, (int)n,
                                      (fftw_complex *)c, NULL, 1, (int)ce, FFTW_ESTIMATE);
    else
        plan = fftw_plan_many_dft_c2r(dim, dims, (int)d->count, (fftw_complex *)c, NULL, 1, (int)ce,
                                      r, NULL, 1, (int)n, FFTW_ESTIMATE);
    fftw_execute(plan);
    fftw_destroy_plan(plan);

    double scale = forward ? d->forward_scale : d->backward_scale;
    for (long t = 0; t < d->count; t++) {
        for (long k = 0; k < dst->size; k++) {
            double complex v;
            if (!real) v = c[t * n + k];
            else if (!forward) v = r[t * n + k];
            else if (packed == CCE_FORMAT) v = c[t * ce + k];
            else if (packed == CCS_FORMAT) v = k % 2 ? cimag(c[t * ce + k / 2]) : creal(c[t * ce + k / 2]);
            else v = k && k % 2 == 0 ? cimag(c[t * ce + (k + 1) / 2]) : creal(c[t * ce + (k + 1) / 2]);
            store(out, address(d, dst, t, k), single, dst->cplx, scale * v);
        }
    }
    fftw_free(c);
    fftw_free(r);
    return NO_ERROR;
}

/* The output array is read only for an out-of-place descriptor. */
long DftiComputeForward(descriptor *d, void *in, void *out) { return compute(d, in, out, 1); }
long DftiComputeBackward(descriptor *d, void *in, void *out) { return compute(d, in, out, 0); }
