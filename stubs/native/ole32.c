/* Stand-in for Ole32's ReleaseStgMedium, built as libOle32.so for Mono. Only the global memory
   medium is handled: with no release object, its block is freed, as GlobalFree would. */
#include <stdlib.h>

struct stgmedium { unsigned int tymed; void *hGlobal; void *pUnkForRelease; };

void ReleaseStgMedium(struct stgmedium *pmedium)
{
	if (pmedium->tymed == 1 && pmedium->pUnkForRelease == NULL)
		free(pmedium->hGlobal);
	pmedium->hGlobal = NULL;
}
