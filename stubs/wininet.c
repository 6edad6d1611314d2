/*
 * Sostituto di wininet.dll del dispositivo (Windows CE), che Mono cerca come libwininet.so
 * accanto all'eseguibile. Il motore del browser sostituito non tiene sessioni né cookie:
 * non c'è nulla da chiudere e la chiamata riesce sempre (TRUE).
 */
int InternetSetOption(void *hInternet, int dwOption, void *lpBuffer, int dwBufferLength)
{
	return 1;
}
