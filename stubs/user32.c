/* Stand-in for user32.dll's SetProcessDPIAware under Mono on Linux, built into libuser32.so beside LorroMex.exe. */
int SetProcessDPIAware(void) { return 1; }
