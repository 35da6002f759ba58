// The UnityScript compiler's callable types that the scripts name: mi is function(): void,
// ma is function(Window, String): void (a window event handler).
public static class CompilerGenerated
{
	public delegate void mi();

	public delegate void ma(Window w, string name);
}
