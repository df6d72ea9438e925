/* Əvəzedici: Windows-un masaüstü pəncərə meneceri (dwmapi.dll), Linux üçün.
   KyForm-un --kyshot rejimi DwmGetWindowAttribute çağırır; burada kompozitor yoxdur,
   ona görə xəta (E_FAIL) qaytarılır və KyForm pəncərənin Bounds-unu götürür.
   Qurulum Windows xaricində bunu proqramın yanına libdwmapi.so kimi yığır. */
int DwmGetWindowAttribute(void *hwnd, int attr, void *rect, int size)
{
    (void)hwnd; (void)attr; (void)rect; (void)size;
    return (int)0x80004005; /* E_FAIL */
}
