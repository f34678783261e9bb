/* Stand-in for uxtheme.dll's SetWindowTheme, as CryptProviderExtensions.Enhance calls it when
 * SelectAtrCertDialog loads. Built as libuxtheme.so, which Mono finds for "uxtheme.dll".
 * Mono's WinForms draws its own controls and has no visual styles to switch, so there is nothing
 * to apply: the call succeeds (S_OK) and the list keeps Mono's look. */
int SetWindowTheme(void *hwnd, const void *subAppName, const void *subIdList)
{
    return 0;
}
