/*
 * Enumerates three server states: Live, NoCreate and NoJoin.
 */
namespace PlayerIO.GameLibrary.Interfaces
{
    public enum ServerState
    {
        Live,
        NoCreate,
        NoJoin
    }
}
