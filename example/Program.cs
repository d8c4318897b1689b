// The start: placeholder until the level is written.
static class Program
{
	static void Main() { }
}
