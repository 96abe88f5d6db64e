/*
 * Declares an empty class that holds no state and defines no members.
 */
namespace SP_SBJD01
{
	public class ProtocolStub
	{
	}
}
