// Stands in for XNA's Microsoft.Xna.Framework.GamerServices.GamerServicesComponent
// (pumps the Xbox gamer services, which MonoGame does not have): a GameComponent that does nothing more.

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game)
        {
        }
    }
}
