// Stands in for XNA's Microsoft.Xna.Framework.GamerServices.Gamer, SignedInGamer and SignedInGamerCollection
// (Xbox sign-in, which MonoGame does not have): nobody is signed in.

namespace Microsoft.Xna.Framework.GamerServices
{
    public abstract class Gamer
    {
        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();

        public string Gamertag { get; }
    }

    public abstract class SignedInGamer : Gamer
    {
    }

    public class SignedInGamerCollection
    {
        public SignedInGamer this[PlayerIndex index] { get { return null; } }
    }
}
