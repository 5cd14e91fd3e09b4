using System.Collections.Generic;

namespace PlayerIO.GameLibrary
{
    /// <summary>
    /// Contains all room data.
    /// </summary>
    public interface RoomData : IDictionary<string, string>
    {
        /// <summary>
        /// Saves the room data on the server.
        /// </summary>
        void Save();
    }
}
