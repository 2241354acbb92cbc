/* Stand-in for the two calls of Windows' user32.dll that Gidget makes when the strip is pressed
 * (ReleaseCapture, SendMessage). Built into libuser32.so beside Gidget.exe, where Mono loads it.
 * Moving the window stays the window system's work. */
#include <stdint.h>

int ReleaseCapture(void)
{
    return 1;
}

intptr_t SendMessage(void *hWnd, unsigned int msg, int wParam, int lParam)
{
    return 0;
}
