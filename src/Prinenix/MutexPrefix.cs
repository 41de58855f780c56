/*
 * Declares a three-member enum whose first member, Default, equals zero and is therefore any unset
 * field's value.
 */
namespace Prinenix
{
	enum MutexPrefix
	{
		Default,

		Local,

		Global,
	}
}
