/*
 * Stand-in's LAPACK entry points that supply their own workspace. The kernels call these complex
 * (and generalized SVD) drivers without the work arrays the LAPACK routines take, so each of them
 * allocates what is missing, sized by LAPACK's own workspace query where the routine has one, and
 * hands on to Debian's liblapack; a query that finds a bad argument returns its info at once.
 * Prefix c: single complex, z: double complex, s: single real.
 */
#include <complex.h>
#include <stdlib.h>

/* Debian's liblapack routines, called with pointers only. */
void cspcon_(), zspcon_(), csptri_(), zsptri_(), cgbcon_(), zgbcon_(), cpbcon_(), zpbcon_();
void zppcon_(), ctpcon_(), ztpcon_(), zgtcon_(), cgeqrf_(), zgeqrf_(), cunmqr_(), zunmqr_();
void cungqr_(), zungqr_(), cgeqp3_(), zgeqp3_(), cgesdd_(), zgesdd_(), sggsvd3_(), cggsvd3_();
void zggsvd3_(), zhpevx_(), zgeevx_();

#define ALLOC(T, p, n) T *p = malloc(sizeof(T) * ((n) > 1 ? (n) : 1)); if (!p) { *info = -1000; return; }

/* Condition estimates and the packed inverse: work of 2n (n) elements. */
#define SIMPLE(P, T)                                                                                 \
    void P##spcon(char *uplo, int *n, T *ap, int *ipiv, void *anorm, void *rcond, int *info)        \
    { ALLOC(T, w, 2 * *n) P##spcon_(uplo, n, ap, ipiv, anorm, rcond, w, info); free(w); }           \
    void P##sptri(char *uplo, int *n, T *ap, int *ipiv, int *info)                                  \
    { ALLOC(T, w, *n) P##sptri_(uplo, n, ap, ipiv, w, info); free(w); }                             \
    void P##gbcon(char *norm, int *n, int *kl, int *ku, T *ab, int *ldab, int *ipiv, void *anorm,   \
                  void *rcond, void *rwork, int *info)                                              \
    { ALLOC(T, w, 2 * *n) P##gbcon_(norm, n, kl, ku, ab, ldab, ipiv, anorm, rcond, w, rwork, info); free(w); } \
    void P##pbcon(char *uplo, int *n, int *kd, T *ab, int *ldab, void *anorm, void *rcond,          \
                  void *rwork, int *info)                                                           \
    { ALLOC(T, w, 2 * *n) P##pbcon_(uplo, n, kd, ab, ldab, anorm, rcond, w, rwork, info); free(w); } \
    void P##tpcon(char *norm, char *uplo, char *diag, int *n, T *ap, void *rcond, void *rwork, int *info) \
    { ALLOC(T, w, 2 * *n) P##tpcon_(norm, uplo, diag, n, ap, rcond, w, rwork, info); free(w); }

/* Drivers with a workspace query: lwork = -1 returns the size in work[0]. */
#define QUERIED(P, T, R)                                                                             \
    void P##geqrf(int *m, int *n, T *a, int *lda, T *tau, int *info)                                \
    {                                                                                               \
        T q; int l = -1; P##geqrf_(m, n, a, lda, tau, &q, &l, info);                                \
        if (*info < 0) return;                                                                      \
        l = (int)creal(q);                                                                          \
        ALLOC(T, w, l) P##geqrf_(m, n, a, lda, tau, w, &l, info); free(w);                          \
    }                                                                                               \
    void P##unmqr(char *side, char *trans, int *m, int *n, int *k, T *a, int *lda, T *tau, T *c,    \
                  int *ldc, int *info)                                                              \
    {                                                                                               \
        T q; int l = -1; P##unmqr_(side, trans, m, n, k, a, lda, tau, c, ldc, &q, &l, info);       \
        if (*info < 0) return;                                                                      \
        l = (int)creal(q);                                                                          \
        ALLOC(T, w, l) P##unmqr_(side, trans, m, n, k, a, lda, tau, c, ldc, w, &l, info); free(w);  \
    }                                                                                               \
    void P##ungqr(int *m, int *n, int *k, T *a, int *lda, T *tau, int *info)                        \
    {                                                                                               \
        T q; int l = -1; P##ungqr_(m, n, k, a, lda, tau, &q, &l, info);                             \
        if (*info < 0) return;                                                                      \
        l = (int)creal(q);                                                                          \
        ALLOC(T, w, l) P##ungqr_(m, n, k, a, lda, tau, w, &l, info); free(w);                       \
    }                                                                                               \
    void P##geqp3(int *m, int *n, T *a, int *lda, int *jpvt, T *tau, R *rwork, int *info)           \
    {                                                                                               \
        T q; int l = -1; P##geqp3_(m, n, a, lda, jpvt, tau, &q, &l, rwork, info);                   \
        if (*info < 0) return;                                                                      \
        l = (int)creal(q);                                                                          \
        ALLOC(T, w, l) P##geqp3_(m, n, a, lda, jpvt, tau, w, &l, rwork, info); free(w);             \
    }                                                                                               \
    void P##gesdd(char *jobz, int *m, int *n, T *a, int *lda, R *s, T *u, int *ldu, T *vt,          \
                  int *ldvt, R *rwork, int *iwork, int *info)                                       \
    {                                                                                               \
        T q; int l = -1;                                                                            \
        P##gesdd_(jobz, m, n, a, lda, s, u, ldu, vt, ldvt, &q, &l, rwork, iwork, info);             \
        if (*info < 0) return;                                                                      \
        l = (int)creal(q);                                                                          \
        ALLOC(T, w, l) P##gesdd_(jobz, m, n, a, lda, s, u, ldu, vt, ldvt, w, &l, rwork, iwork, info); free(w); \
    }                                                                                               \
    /* The work and lwork passed are replaced by queried ones; iwork (n) is supplied. */            \
    void P##ggsvd(char *ju, char *jv, char *jq, int *m, int *n, int *p, int *k, int *l, T *a,       \
                  int *lda, T *b, int *ldb, R *alpha, R *beta, T *u, int *ldu, T *v, int *ldv,      \
                  T *q, int *ldq, T *work, R *rwork, int *lwork, int *info)                         \
    {                                                                                               \
        T o; int lw = -1;                                                                           \
        ALLOC(int, iw, *n)                                                                          \
        P##ggsvd3_(ju, jv, jq, m, n, p, k, l, a, lda, b, ldb, alpha, beta, u, ldu, v, ldv, q, ldq,  \
                   &o, &lw, rwork, iw, info);                                                       \
        if (*info < 0) { free(iw); return; }                                                        \
        lw = (int)creal(o);                                                                         \
        T *w = malloc(sizeof(T) * (lw > 1 ? lw : 1));                                               \
        if (w) P##ggsvd3_(ju, jv, jq, m, n, p, k, l, a, lda, b, ldb, alpha, beta, u, ldu, v, ldv,   \
                          q, ldq, w, &lw, rwork, iw, info);                                         \
        else *info = -1000;                                                                         \
        free(w); free(iw);                                                                          \
    }

SIMPLE(c, float complex)
SIMPLE(z, double complex)
QUERIED(c, float complex, float)
QUERIED(z, double complex, double)

void zppcon(char *uplo, int *n, double complex *ap, double *anorm, double *rcond, double *rwork, int *info)
{ ALLOC(double complex, w, 2 * *n) zppcon_(uplo, n, ap, anorm, rcond, w, rwork, info); free(w); }

void zgtcon(char *norm, int *n, void *dl, void *d, void *du, void *du2, int *ipiv, double *anorm,
            double *rcond, int *info)
{ ALLOC(double complex, w, 2 * *n) zgtcon_(norm, n, dl, d, du, du2, ipiv, anorm, rcond, w, info); free(w); }

void zhpevx(char *jobz, char *range, char *uplo, int *n, void *ap, double *vl, double *vu, int *il,
            int *iu, double *abstol, int *m, double *w, void *z, int *ldz, double *rwork, int *iwork,
            int *ifail, int *info)
{
    ALLOC(double complex, work, 2 * *n)
    zhpevx_(jobz, range, uplo, n, ap, vl, vu, il, iu, abstol, m, w, z, ldz, work, rwork, iwork, ifail, info);
    free(work);
}

/* The expert eigen driver: work (queried) and rwork (2n) are supplied, the ones passed are not used. */
void zgeevx(char *balanc, char *jobvl, char *jobvr, char *sense, int *n, void *a, int *lda, void *w,
            void *vl, int *ldvl, void *vr, int *ldvr, int *ilo, int *ihi, double *scale, double *abnrm,
            double *rconde, double *rcondv, void *work, int *lwork, int *info)
{
    double complex q; int l = -1;
    ALLOC(double, rwork, 2 * *n)
    zgeevx_(balanc, jobvl, jobvr, sense, n, a, lda, w, vl, ldvl, vr, ldvr, ilo, ihi, scale, abnrm,
            rconde, rcondv, &q, &l, rwork, info);
    if (*info < 0) { free(rwork); return; }
    l = (int)creal(q);
    double complex *wk = malloc(sizeof *wk * (l > 1 ? l : 1));
    if (wk) zgeevx_(balanc, jobvl, jobvr, sense, n, a, lda, w, vl, ldvl, vr, ldvr, ilo, ihi, scale,
                    abnrm, rconde, rcondv, wk, &l, rwork, info);
    else *info = -1000;
    free(wk); free(rwork);
}

/* The real generalized SVD with the work/lwork form the kernel passes; iwork (n) is supplied. */
void sggsvd(char *ju, char *jv, char *jq, int *m, int *n, int *p, int *k, int *l, float *a, int *lda,
            float *b, int *ldb, float *alpha, float *beta, float *u, int *ldu, float *v, int *ldv,
            float *q, int *ldq, float *work, int *lwork, int *info)
{
    float o; int lw = -1;
    ALLOC(int, iw, *n)
    sggsvd3_(ju, jv, jq, m, n, p, k, l, a, lda, b, ldb, alpha, beta, u, ldu, v, ldv, q, ldq, &o, &lw, iw, info);
    if (*info < 0) { free(iw); return; }
    lw = (int)o;
    float *w = malloc(sizeof(float) * (lw > 1 ? lw : 1));
    if (w) sggsvd3_(ju, jv, jq, m, n, p, k, l, a, lda, b, ldb, alpha, beta, u, ldu, v, ldv, q, ldq, w, &lw, iw, info);
    else *info = -1000;
    free(w); free(iw);
}
