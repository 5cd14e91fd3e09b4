/*
 * Declares a connection contract whose single member sends a Message.
 */
namespace PlayerIO.GameLibrary.Interfaces
{
    public interface IConnection
    {
        void Send(Message message);
    }
}
