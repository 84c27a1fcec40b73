/* Stand-in for Kernel32's GlobalLock/GlobalUnlock, built as libKernel32.so for Mono.
   A global block here is plain memory, so locking gives back the handle itself. */
void *GlobalLock(void *hMem)
{
	return hMem;
}

int GlobalUnlock(void *hMem)
{
	(void)hMem;
	return 1;
}
