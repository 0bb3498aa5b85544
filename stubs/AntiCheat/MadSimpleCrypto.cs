// Stand-in for the studio's in-memory value guard Mad.MadSimpleCrypto<T>: it holds the value as
// given (no cipher is written).
namespace Mad
{
	public class MadSimpleCrypto<T>
	{
		readonly T value;

		public MadSimpleCrypto(T value) { this.value = value; }

		public T Value { get { return value; } }
	}
}
