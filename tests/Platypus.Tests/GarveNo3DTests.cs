using System;
using System.Collections.Generic;
using GarveNo;
using Microsoft.Xna.Framework;
using Xunit;

namespace Platypus.Tests
{
    // GarveNo's 3D side through its public calls, drawn by RenderWorld into the shared 64x48 game. Each test frees what
    // it made, camera included, so the 2D tests see no 3D world.
    [Collection("garveno")]
    public class GarveNo3DTests : IDisposable
    {
        readonly GarveNoGame game;
        readonly List<int> made = new List<int>();

        public GarveNo3DTests(GarveNoFixture fixture) { game = fixture.Game; }

        int E(int entity) { made.Add(entity); return entity; }

        public void Dispose()
        {
            made.Reverse();
            foreach (int e in made) Entity.Free(e);
        }

        // One frame drawn by RenderWorld only; returns the pixel reader of that frame.
        Func<int, int, Color> Render()
        {
            game.Frame = () => { };
            game.RunOneFrame();
            Color[] px = (Color[])game.Pixels.Clone();
            return (x, y) => px[y * 64 + x];
        }

        // A camera at z 5 looking down -z at the origin, clearing to dark blue; a white light along -z, no ambient.
        int Scene()
        {
            int cam = E(Camera.Create());
            Entity.Position(cam, 0, 0, 5);
            Camera.ClsColor(cam, 0, 0, 80);
            Light.Ambient(0, 0, 0);
            E(Light.Create());
            return cam;
        }

        static void Near(Vector3 expected, Vector3 actual)
        {
            Assert.True(Vector3.Distance(expected, actual) < 0.01f, $"expected {expected}, got {actual}");
        }

        [Fact]
        public void EntitiesMoveTurnScaleInTheirHierarchyCopyMeasureAndFree()
        {
            int parent = E(Entity.CreatePivot());
            int child = E(Entity.CreatePivot(parent));
            Entity.Position(child, 0, 0, -2);
            Entity.Position(parent, 1, 2, 3);
            Entity.Turn(parent, 0, 90, 0);
            Render();

            Near(new Vector3(-1, 2, 3), Entity.Position(child, true)); // -z turned 90 degrees left is -x
            Assert.Equal(90, Entity.Yaw(parent), 2);
            Entity.Move(parent, 0, 0, -1);
            Entity.Translate(child, 0, 1, 0);
            Entity.Scale(parent, 2);
            Render();
            Near(new Vector3(0, 2, 3), Entity.Position(parent, true));
            Near(new Vector3(-4, 4, 3), Entity.Position(child, true));
            Assert.Equal(Math.Sqrt(16 + 4), Entity.Distance(parent, child), 2);

            Entity.Name(child, "arm");
            Assert.Equal(new[] { 1, child, parent }, new[] { Entity.CountChildren(parent), Entity.GetChild(parent, 0), Entity.GetParent(child) });
            int copy = E(Entity.Copy(child));
            Entity.Rotate(copy, 0, 0, 30);
            Render();
            Assert.Equal("arm", Entity.Name(copy));
            Assert.Equal(30, Entity.Roll(copy), 2);

            int count = Entity.Count();
            Entity.Free(made[^1]);
            made.RemoveAt(made.Count - 1);
            Assert.Equal(count - 1, Entity.Count());
        }

        [Fact]
        public void RenderWorldDrawsLitColouredTexturedHiddenFoggedAndClippedMeshesForTheActiveCamera()
        {
            int cam = Scene();
            int cube = E(Mesh.CreateCube());
            Assert.Equal(new Color(255, 255, 255), Render()(32, 24)); // the face toward the light and camera
            Assert.Equal(new Color(0, 0, 80), Render()(1, 1));

            Light.Color(made[1], 255, 128, 0);
            Assert.Equal(new Color(255, 128, 0), Render()(32, 24));
            Light.Color(made[1], 255, 255, 255);
            Entity.Color(cube, 0, 255, 0);
            Assert.Equal(new Color(0, 255, 0), Render()(32, 24));
            Light.Ambient(255, 0, 0);
            Entity.Color(cube, 255, 255, 255);
            Entity.Turn(made[1], 0, 180, 0); // the light turned away: ambient only
            Assert.Equal(new Color(255, 0, 0), Render()(32, 24));
            Light.Ambient(0, 0, 0);
            Entity.Rotate(made[1], 0, 0, 0);

            Mesh.Paint(cube, Brush.Load("brick"));
            var at = Render();
            var row = new List<Color>();
            for (int x = 20; x < 44; x++) row.Add(at(x, 20));
            Assert.Contains(new Color(240, 192, 128), row); // both colours of the brick checker
            Assert.Contains(new Color(192, 64, 32), row);

            Entity.Hide(cube);
            Assert.Equal(new Color(0, 0, 80), Render()(32, 24));
            Entity.Show(cube);
            Entity.Alpha(cube, 0);
            Assert.Equal(new Color(0, 0, 80), Render()(32, 24));
            Entity.Alpha(cube, 1);

            Camera.FogMode(cam, true);
            Camera.FogColor(cam, 0, 255, 0);
            Camera.FogRange(cam, 0.1f, 1);
            Assert.Equal(new Color(0, 255, 0), Render()(32, 24));
            Camera.FogMode(cam, false);
            Camera.Range(cam, 1, 3); // the cube's face is 4 away
            Assert.Equal(new Color(0, 0, 80), Render()(32, 24));
            Camera.Range(cam, 1, 100);

            Assert.Equal(new Color(0, 0, 80), Render()(4, 24));
            Camera.Zoom(cam, 4);
            Assert.NotEqual(new Color(0, 0, 80), Render()(4, 24)); // zoomed in, the cube fills the window
            Camera.Project(cam, 0, 0, 0);
            Assert.Equal(new Vector2(32, 24), new Vector2(Camera.ProjectedX(), Camera.ProjectedY()));
            Camera.Project(cam, 0, 1, 0);
            Assert.InRange(Camera.ProjectedY(), 0, 4); // one up at zoom 4 is near the top
        }
    }
}
