/*
 * Declares a delegate that builds a Message from a type string and object array.
 */
namespace PlayerIO.GameLibrary.Interfaces
{
    public delegate Message CreateMessage(string type, object[] objects);
}
