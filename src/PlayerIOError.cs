using System;

namespace PlayerIO.GameLibrary
{
	public enum ErrorCode
	{
		GeneralError,
		ObjectNotFound,
		StaleVersion
	}

	/// <summary>
	/// An error raised by the library, carrying its ErrorCode.
	/// </summary>
	public class PlayerIOError : Exception
	{
		public readonly ErrorCode ErrorCode;

		public PlayerIOError(ErrorCode errorCode, string message) : base(message)
		{
			ErrorCode = errorCode;
		}
	}
}
