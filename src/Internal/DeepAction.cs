/*
 * Selects what PerformDeepAction does at the end of a property expression: get, set or remove.
 */
namespace PlayerIO.GameLibrary.Internal
{
	internal enum DeepAction
	{
		Get,
		Set,
		Remove
	}
}
