/*
 * Declares ITransition, an interface with no members, in the Transitions namespace.
 */
namespace Transitions
{
	public interface ITransition
	{
	}
}
