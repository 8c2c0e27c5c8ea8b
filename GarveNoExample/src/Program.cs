using GarveNo;
using Microsoft.Xna.Framework;

namespace GarveNoExample
{
    // GarveNo's 3D side in one window: camera, light, cube, sphere, cone, a loaded and an animated model, a terrain,
    // a sprite, and two spheres that collide; moved each frame, then UpdateWorld and RenderWorld.
    public class Example : Game
    {
        int ball, wall, robot;

        /// <summary>
        /// BliXNA is set up in the constructor, so it is ready before Run calls LoadContent.
        /// </summary>
        public Example()
        {
            new BliXNA().InitBliXNA(this, "Content");
        }

        protected override void LoadContent()
        {
            Graphics.Create(800, 600);
            BliXNA.AppTitle("GarveNo 3D example");

            int camera = Camera.Create();
            Camera.ClsColor(camera, 90, 140, 200);
            Entity.Position(camera, 0, 5, 14);
            Entity.Turn(camera, -15, 0, 0);

            Light.Ambient(80, 80, 80);
            int light = Light.Create();
            Entity.Turn(light, -45, -30, 0);

            int brick = Brush.Load("brick");
            int cube = Mesh.CreateCube();
            Entity.Position(cube, -4, 1, 0);
            Mesh.Paint(cube, brick);
            int sphere = Mesh.CreateSphere();
            Entity.Position(sphere, -1.5f, 1, 0);
            Mesh.Paint(sphere, brick);
            int cone = Mesh.CreateCone();
            Entity.Position(cone, 1.5f, 1, 0);
            Entity.Color(cone, 255, 220, 0);

            int box = Mesh.Load("box");
            Entity.Position(box, 4, 1, 0);
            robot = Mesh.LoadAnim("robot");
            Entity.Position(robot, 0, 1, 4);
            Entity.Animate(robot);

            int terrain = Terrain.Load("heightmap");
            Entity.Scale(terrain, 1, 4, 1);
            Terrain.Shading(terrain, true);
            Entity.Position(terrain, -16, -2.5f, 16);
            Entity.Texture(terrain, Texture.Load("grass"));

            int sprite = Sprite.Load("spark");
            Entity.Position(sprite, 0, 4, 0);

            // Type 1 (the moving ball, white once it hits) stops on type 2 (the wall ball); one UpdateWorld first, so
            // each starts from where it is put, not from the origin where it was made
            ball = Mesh.CreateSphere();
            Entity.Color(ball, 255, 60, 60);
            Entity.Position(ball, -6, 1, 3);
            wall = Mesh.CreateSphere();
            Entity.Color(wall, 60, 60, 255);
            Entity.Position(wall, -3, 1, 3);
            BliXNA.UpdateWorld(new GameTime());
            Entity.Type(ball, 1);
            Entity.Type(wall, 2);
            Collision.Create(1, 2, 1, 1);
        }

        protected override void Update(GameTime gameTime)
        {
            // The ball moves 0.05 on x every Update. That closes the 3-unit gap between the two
            // sphere centres in at most 60 updates.
            Entity.Move(ball, 0.05f, 0, 0);
            Entity.Turn(robot, 0, 0.5f, 0);
            BliXNA.UpdateWorld(gameTime);
            // Read after this frame's UpdateWorld. Nothing sets the colour back, so the ball stays
            // white after the first hit.
            if (Collision.Count(ball) > 0)
                Entity.Color(ball, 255, 255, 255);
        }

        protected override void Draw(GameTime gameTime)
        {
            // Draw only renders. All movement and collision checks stay in Update.
            Graphics.RenderWorld(gameTime);
        }
    }

    static class Program
    {
        static void Main()
        {
            // The using block disposes the game once Run returns, when the window closes.
            using (Example game = new Example())
            {
                game.Run();
            }
        }
    }
}
