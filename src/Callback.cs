/*
 * Declares parameterless and one-argument delegates, used by DatabaseObject.Save as success and
 * error callbacks.
 */
namespace PlayerIO.GameLibrary
{
	public delegate void Callback();

	public delegate void Callback<T>(T value);
}
