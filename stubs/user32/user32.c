/*
 * Stand-in for the two user32 functions the log window calls (GetScrollRange and SendMessage with
 * EM_SETSCROLLPOS) to keep its last line in view. Mono's Windows Forms has no user32, so under
 * Mono these calls land here: they do nothing and report success.
 */
#include <stdint.h>

int GetScrollRange(void *hWnd, int nBar, int *lpMinPos, int *lpMaxPos)
{
    *lpMinPos = 0;
    *lpMaxPos = 0;
    return 1;
}

intptr_t SendMessage(void *hWnd, int msg, int wParam, void *lParam)
{
    return 0;
}
