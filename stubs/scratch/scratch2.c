/*
 * scratch2.c - stand-in for the "Scratch 2" editor, the host program Melvivex
 * starts for pupils' projects (it cannot run here). Melvivex.Scratch starts it as
 * a process named "Scratch 2.exe" with the .sb2 project file path as its only
 * argument, finds it by the process name "Scratch 2", and asks it to save and
 * close with Process.CloseMainWindow(), which Mono delivers as SIGTERM on Linux.
 *
 * Build:  gcc -o "Scratch 2.exe" scratch2.c
 * Run:    "./Scratch 2.exe" /path/to/project.sb2
 *
 * Behaviour:
 *   - the project file must exist and be readable: else a message on stderr, exit 1
 *   - prints "Scratch 2 stand-in: opened project <path>" on stdout, then waits
 *   - SIGTERM: "saves" (writes the project's bytes, read at start, back to the
 *     file, so its modification time changes and it stays a valid .sb2), prints
 *     a line, exits 0
 *   - SIGINT: exits 0 without saving
 */
#include <errno.h>
#include <signal.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

static volatile sig_atomic_t got_signal = 0;

static void on_signal(int sig)
{
    got_signal = sig;
}

/* Reads the whole file into a malloc'd buffer; returns NULL on failure. */
static unsigned char *read_all(const char *path, size_t *len_out)
{
    FILE *f = fopen(path, "rb");
    if (f == NULL)
        return NULL;
    size_t cap = 65536, len = 0;
    unsigned char *buf = malloc(cap);
    while (buf != NULL) {
        size_t n = fread(buf + len, 1, cap - len, f);
        len += n;
        if (len < cap) {
            if (ferror(f)) {
                free(buf);
                buf = NULL;
            }
            break;
        }
        unsigned char *bigger = realloc(buf, cap * 2);
        if (bigger == NULL) {
            free(buf);
            buf = NULL;
            break;
        }
        buf = bigger;
        cap *= 2;
    }
    fclose(f);
    *len_out = len;
    return buf;
}

/* Rewrites the project file in place with the given bytes (same file, same
 * permissions); the modification time changes, the content stays the same. */
static int save_project(const char *path, const unsigned char *data, size_t len)
{
    FILE *f = fopen(path, "wb");
    if (f == NULL)
        return -1;
    int ok = fwrite(data, 1, len, f) == len;
    ok = (fclose(f) == 0) && ok;
    return ok ? 0 : -1;
}

int main(int argc, char **argv)
{
    if (argc != 2) {
        fprintf(stderr, "usage: %s PROJECT.sb2\n", argv[0]);
        return 1;
    }
    const char *path = argv[1];

    size_t len = 0;
    unsigned char *project = read_all(path, &len);
    if (project == NULL) {
        fprintf(stderr, "Scratch 2 stand-in: cannot open project %s: %s\n", path, strerror(errno));
        return 1;
    }

    struct sigaction sa;
    memset(&sa, 0, sizeof sa);
    sa.sa_handler = on_signal;
    sigemptyset(&sa.sa_mask);
    sigaction(SIGTERM, &sa, NULL);
    sigaction(SIGINT, &sa, NULL);

    printf("Scratch 2 stand-in: opened project %s (%zu bytes)\n", path, len);
    fflush(stdout);

    while (got_signal == 0)
        pause();

    if (got_signal == SIGINT) {
        printf("Scratch 2 stand-in: closed without saving %s\n", path);
        free(project);
        return 0;
    }

    if (save_project(path, project, len) != 0) {
        fprintf(stderr, "Scratch 2 stand-in: cannot save project %s: %s\n", path, strerror(errno));
        free(project);
        return 1;
    }
    printf("Scratch 2 stand-in: saved project %s (%zu bytes) and closed\n", path, len);
    free(project);
    return 0;
}
