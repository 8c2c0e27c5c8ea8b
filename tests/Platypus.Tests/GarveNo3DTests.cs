using System;
using System.Collections.Generic;
using GarveNo;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;
using Texture = GarveNo.Texture;

namespace Platypus.Tests
{
    // GarveNo's 3D side through its public calls, drawn by RenderWorld into the shared 64x48 game. Each test frees what
    // it made, camera included, so the 2D tests see no 3D world.
    [Collection("garveno")]
    public class GarveNo3DTests : IDisposable
    {
        readonly GarveNoGame game;
        /// <summary>
        /// Handles this test made, freed by Dispose so the next test in the collection starts from
        /// an empty world.
        /// </summary>
        readonly List<int> made = new List<int>();

        public GarveNo3DTests(GarveNoFixture fixture) { game = fixture.Game; }

        /// <summary>
        /// Records the handle and passes it through, so creation calls can be wrapped inline.
        /// </summary>
        int E(int entity) { made.Add(entity); return entity; }

        public void Dispose()
        {
            // Freed newest first. A child is made after its parent, and freeing a parent takes its
            // children with it, so each handle is freed while it still names an entity.
            made.Reverse();
            foreach (int e in made) Entity.Free(e);
        }

        // One frame drawn by RenderWorld only; returns the pixel reader of that frame.
        Func<int, int, Color> Render()
        {
            // No 2D drawing, so the pixels come from RenderWorld alone.
            game.Frame = () => { };
            game.RunOneFrame();
            // Copied so this reader keeps this frame after later frames redraw the buffer.
            Color[] px = (Color[])game.Pixels.Clone();
            // The shared game's back buffer is 64 pixels wide.
            return (x, y) => px[y * 64 + x];
        }

        // A camera at z 5 looking down -z at the origin, clearing to dark blue; a white light along -z, no ambient.
        int Scene()
        {
            // The camera is made[0] and the light made[1]. Tests reach the light as made[1], so
            // keep this order.
            int cam = E(Camera.Create());
            Entity.Position(cam, 0, 0, 5);
            Camera.ClsColor(cam, 0, 0, 80);
            Light.Ambient(0, 0, 0);
            Entity.Position(E(Light.Create()), 3, 3, 10); // directional: where it stands does not matter
            return cam;
        }

        static void Near(Vector3 expected, Vector3 actual)
        {
            // Positions go through float matrices, so they are compared within 0.01.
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
            // Move follows the parent's turned -z, which is world -x, taking it from (1, 2, 3) to
            // (0, 2, 3). The child's local (0, 0, -2) plus (0, 1, 0), doubled by the parent's
            // scale to (0, 2, -4) and turned 90 degrees, lies (-4, 2, 0) off the parent. Their
            // distance is sqrt(16 + 4).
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
            // Freed here and dropped from made, so Dispose does not free it a second time.
            Entity.Free(made[^1]);
            made.RemoveAt(made.Count - 1);
            Assert.Equal(count - 1, Entity.Count());
        }

        [Fact]
        public void ParentedEntitiesMoveRotateTurnAndReparentInTheirParentsSpaceAndGoWithTheirParent()
        {
            int parent = E(Entity.CreatePivot()), child = E(Entity.CreatePivot(parent));
            Entity.Position(parent, 1, 0, 0);
            Entity.Turn(parent, 0, 90, 0);
            Entity.Move(child, 0, 0, -1); // along its own axes in its parent's space: -z turned left is -x
            Near(Vector3.Zero, Entity.Position(child, true));
            Entity.Rotate(child, 0, 0, 90, true); // rolled in the world: its x axis is world y
            Near(Vector3.UnitY, BliXNA.TFormVector(1, 0, 0, child, 0));
            Entity.Rotate(child, 0, 0, 0);
            Entity.Turn(child, 0, 0, 90, true); // a roll about world z turns its forward, world -x, to -y
            Near(-Vector3.UnitY, BliXNA.TFormVector(0, 0, -1, child, 0));

            int scaled = E(Entity.CreatePivot()), other = E(Entity.CreatePivot());
            Entity.Scale(scaled, 2);
            // The scale is 2, yet the pivot ends at x 1.
            Entity.Move(scaled, 1, 0, 0); // a move is not scaled
            Entity.Position(other, 5, 0, 0);
            Entity.Parent(other, scaled); // global: it keeps its place and size
            Near(Vector3.UnitX, Entity.Position(scaled));
            // Keeping its size means one unit in its own space is still one world unit, so (1, 0,
            // 0) lands at 5 + 1.
            Near(new Vector3(6, 0, 0), BliXNA.TFormPoint(1, 0, 0, other, 0));
            Entity.Position(other, 7, 0, 0, true);
            Entity.GetEntity(other).ParentSet(Entity.GetEntity(parent), true); // out of its old parent's children
            // The parent now holds its first child and this one.
            Assert.Equal(new[] { 0, 2 }, new[] { Entity.CountChildren(scaled), Entity.CountChildren(parent) });
            Near(new Vector3(7, 0, 0), Entity.Position(other, true));

            // b and its child go untracked because the test frees them itself. The count drops by
            // those two.
            int a = E(Entity.CreatePivot()), b = Entity.CreatePivot(a);
            Entity.CreatePivot(b);
            int count = Entity.Count();
            Entity.Free(b); // its child goes with it
            Assert.Equal(new[] { 0, count - 2 }, new[] { Entity.CountChildren(a), Entity.Count() });
        }

        [Fact]
        public void RenderWorldDrawsLitColouredTexturedHiddenFoggedAndClippedMeshesForTheActiveCamera()
        {
            int cam = Scene();
            int cube = E(Mesh.CreateCube());
            // The 2-unit cube's near face is at z 1, 4 in front of the camera, and it covers the
            // centre pixel.
            Assert.Equal(new Color(255, 255, 255), Render()(32, 24)); // the face toward the light and camera
            Assert.Equal(new Color(0, 0, 80), Render()(1, 1));

            Light.Color(made[1], 255, 128, 0);
            Assert.Equal(new Color(255, 128, 0), Render()(32, 24));
            Light.Color(made[1], 255, 255, 255);
            Entity.Color(cube, 0, 255, 0);
            Assert.Equal(new Color(0, 255, 0), Render()(32, 24));
            Entity.Shininess(cube, 1); // a white highlight where the face mirrors the light to the camera
            Assert.Equal(new Color(255, 255, 255), Render()(32, 24));
            Entity.Shininess(cube, 0);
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
            Entity.Order(cube, 1); // still hidden
            Assert.Equal(new Color(0, 0, 80), Render()(32, 24));
            Entity.Show(cube);
            Entity.Order(cube, 0);
            int behind = E(Mesh.CreateCube());
            Entity.Position(behind, 0, 0, -3);
            Entity.Color(behind, 255, 0, 0);
            // The red cube sits behind the white one yet still covers the centre pixel.
            Entity.Order(behind, -1); // drawn after the depth-tested world, over it
            Assert.Equal(new Color(255, 0, 0), Render()(32, 24));
            Entity.Free(behind);
            // Freed here, so it leaves made as well.
            made.Remove(behind);
            Entity.Alpha(cube, 0);
            Assert.Equal(new Color(0, 0, 80), Render()(32, 24));
            Entity.Alpha(cube, 1);

            Camera.FogMode(cam, true);
            Camera.FogColor(cam, 0, 255, 0);
            // The fog is full from 1 away, and the face is 4 away, so only fog colour shows.
            Camera.FogRange(cam, 0.1f, 1);
            Assert.Equal(new Color(0, 255, 0), Render()(32, 24));
            Camera.FogMode(cam, false);
            Camera.Range(cam, 1, 3); // the cube's face is 4 away
            Assert.Equal(new Color(0, 0, 80), Render()(32, 24));
            Camera.Range(cam, 1, 100);

            // At normal zoom the cube does not reach x 4.
            Assert.Equal(new Color(0, 0, 80), Render()(4, 24));
            Camera.Zoom(cam, 4);
            Assert.NotEqual(new Color(0, 0, 80), Render()(4, 24)); // zoomed in, the cube fills the window
            Camera.Project(cam, 0, 0, 0);
            Assert.Equal(new Vector2(32, 24), new Vector2(Camera.ProjectedX(), Camera.ProjectedY()));
            Camera.Project(cam, 0, 1, 0);
            Assert.InRange(Camera.ProjectedY(), 0, 4); // one up at zoom 4 is near the top
        }
        [Fact]
        public void MeshesAndSurfacesAreBuiltFromVerticesAndTrianglesMeasuredFlippedScaledAndQueried()
        {
            int mesh = E(Mesh.Create());
            int surf = Surface.Create(mesh);
            int v0 = Surface.AddVertex(surf, 0, 0, 0, 0, 0);
            int v1 = Surface.AddVertex(surf, 1, 0, 0, 1, 0);
            int v2 = Surface.AddVertex(surf, 0, 2, 0, 0, 1);
            int v3 = Surface.AddVertex(surf, 0, 0, -3);
            Surface.AddTriangle(surf, v0, v1, v2);
            Surface.AddTriangle(surf, v0, v2, v3);

            // AddVertex returns 0-based indices for AddTriangle. The counts are over the one
            // surface.
            Assert.Equal(new[] { 4, 2, 4, 2, 1 }, new[] { Surface.CountVertices(surf), Surface.CountTriangles(surf), Mesh.CountVertices(mesh), Mesh.CountTriangles(mesh), Surface.Count(mesh) });
            // x spans 0 to 1, y spans 0 to 2, and z spans 0 to -3.
            Near(new Vector3(1, 2, 3), new Vector3(Mesh.Width(mesh), Mesh.Height(mesh), Mesh.Depth(mesh)));
            // The getters count from 1. Vertex 2 is v1 at x 1, and vertex 3 is v2 with uv (0, 1).
            Assert.Equal(new[] { 1f, 0f, 1f }, new[] { Surface.VertexX(surf, 2), Surface.VertexU(surf, 3), Surface.VertexV(surf, 3) });

            Surface.VertexNormal(surf, 2, 0, 1, 0); // 1-based like the getters
            Assert.Equal(1, Surface.VertexNY(surf, 2));
            Mesh.Flip(mesh);
            // Flip negates the normals as well as the winding.
            Assert.Equal(-1, Surface.VertexNY(surf, 2));
            int floor = Surface.Create(mesh); // a second surface: its triangle indices count from its own first vertex
            Surface.AddTriangle(floor, Surface.AddVertex(floor, 0, 0, 0), Surface.AddVertex(floor, 1, 0, 0), Surface.AddVertex(floor, 0, 0, -1));
            Mesh.UpdateNormals(mesh); // vertex 2 is only in the x-y triangle
            Assert.Equal(1, Math.Abs(Mesh.VertexNZ(mesh, 2)), 3);
            // The floor triangle lies in the x-z plane, so its normals are along y either way up.
            // Its vertices are 1-based too.
            Assert.Equal(new[] { 1f, 1f }, new[] { Math.Abs(Surface.VertexNY(floor, 1)), Math.Abs(Surface.VertexNY(floor, 3)) });

            Surface.VertexCoords(surf, 2, 5, 0, 0);
            Mesh.Scale(mesh, 2, 2, 2);
            // Vertex 2 moved to x 5 gives a 5 by 2 by 3 box, doubled to 10 by 4 by 6.
            Near(new Vector3(10, 4, 6), Mesh.Size(mesh));
            int away = Surface.Create(E(Mesh.Create())); // all its vertices on one side of the origin: the size is theirs only
            Surface.AddTriangle(away, Surface.AddVertex(away, 2, 2, 2), Surface.AddVertex(away, 3, 2, 2), Surface.AddVertex(away, 2, 4, 2));
            // x spans 2 to 3, y spans 2 to 4, and all z are 2, so the depth is 0.
            Near(new Vector3(1, 2, 0), Mesh.Size(made[^1]));

            int cube = E(Mesh.CreateCube()), sphere = E(Mesh.CreateSphere(16)), cone = E(Mesh.CreateCone(12));
            Near(new Vector3(2, 2, 2), Mesh.Size(cube));
            Assert.Equal(12, Mesh.CountTriangles(cube));
            Assert.Equal(2, Mesh.Width(sphere), 1);
            Assert.Equal(2, Mesh.Height(cone), 2);
            int ball = Surface.Get(sphere, 1), last = Surface.CountTriangles(ball) - 1; // more triangles than vertices
            Assert.NotEqual(0, Surface.TriangleVertex(ball, last, 0));
            int round = E(Mesh.CreateSphere(40)); // its poles are in 80 triangles each
            Assert.Equal(1, Mesh.VertexNY(round, 1), 3);

            int strip = Surface.Create(E(Mesh.Create())); // more vertices and triangles than 16 bits count
            // Every vertex has z 0, so every normal lies along z.
            for (int k = 0; k < 65539; k++) Surface.AddVertex(strip, k, k % 2, 0);
            for (int k = 0; k < 65537; k++) Surface.AddTriangle(strip, k, k + 1, k + 2);
            Mesh.UpdateNormals(made[^1]);
            // Triangles count from 0 here. Triangle 65536 was added as (65536, 65537, 65538), and
            // its first stored vertex is the last given.
            Assert.Equal(65538, Surface.TriangleVertex(strip, 65536, 0)); // stored v2, v1, v0
            // Vertex 65539, counted from 1, is the last one and lies past 16 bits.
            Assert.Equal(1, Math.Abs(Surface.VertexNZ(strip, 65539)), 3);
        }

        [Fact]
        public void ModelsAreReadWhateverTheirVertexLayoutBoneAndIndexSize()
        {
            // one part of 32770 vertices under a bone turned 90 degrees about z; a colour, a tangent and blend indices
            // between position and normal; one triangle of 16-bit indices past 32767
            var dev = game.GraphicsDevice;
            var decl = new VertexDeclaration(new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
                new VertexElement(12, VertexElementFormat.Color, VertexElementUsage.Color, 0), new VertexElement(16, VertexElementFormat.Vector4, VertexElementUsage.Tangent, 0),
                new VertexElement(32, VertexElementFormat.Byte4, VertexElementUsage.BlendIndices, 0), new VertexElement(36, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0),
                new VertexElement(48, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 0));
            var data = new System.IO.MemoryStream();
            var w = new System.IO.BinaryWriter(data);
            // Each vertex takes 56 bytes in the declaration's order: position 12, colour 4,
            // tangent 16, blend indices 4, normal 12 and uv 8.
            for (int k = 0; k < 32770; k++)
            {
                foreach (float f in new[] { k, 0, 0 }) w.Write(f);
                w.Write(new byte[] { 10, 20, 30, 40 });
                foreach (float f in new[] { 9, 9, 9, 9 }) w.Write(f);
                w.Write(new byte[] { 1, 2, 3, 4 });
                // Normal (1, 0, 0), then uv (0.25, 0.75).
                foreach (float f in new[] { 1, 0, 0, 0.25f, 0.75f }) w.Write(f);
            }
            var vb = new VertexBuffer(dev, decl, 32770, BufferUsage.None);
            vb.SetData(data.ToArray());
            var ib = new IndexBuffer(dev, IndexElementSize.SixteenBits, 3, BufferUsage.None);
            // 32768 and 32769 would be negative if the indices were read as signed shorts.
            ib.SetData(new ushort[] { 0, 32768, 32769 });
            var part = new ModelMeshPart { VertexBuffer = vb, IndexBuffer = ib, NumVertices = 32770, PrimitiveCount = 1 };
            var modelMesh = new ModelMesh(dev, new List<ModelMeshPart> { part });
            part.Effect = new BasicEffect(dev);
            var bone = new ModelBone { Transform = Matrix.CreateRotationZ(MathHelper.PiOver2) };
            bone.AddMesh(modelMesh);
            modelMesh.ParentBone = bone;
            var model = new Model(dev, new List<ModelBone> { bone }, new List<ModelMesh> { modelMesh }) { Root = bone };

            var read = new mesh(dev, model);
            var v = read.maVertexArray[32769];
            // (32769, 0, 0) turned 90 degrees about z becomes (0, 32769, 0).
            Near(new Vector3(0, 32769, 0), v.Position);
            Near(new Vector3(0, 1, 0), v.Normal); // turned with the bone, like the position
            Assert.Equal(new Vector2(0.25f, 0.75f), v.TextureCoordinate);
            Assert.Equal(32769, ((surface)read.maSurfaceList[0]).getTriangleIndex(0, 2));
            vb.Dispose();
            ib.Dispose();
        }

        [Fact]
        public void ModelsLoadAndAnimatedModelsTurnTheirBonesInUpdateWorld()
        {
            Scene();
            int box = E(Mesh.Load("box"));
            Near(new Vector3(2, 2, 2), Mesh.Size(box));
            Assert.Equal(new[] { 24, 12 }, new[] { Mesh.CountVertices(box), Mesh.CountTriangles(box) });
            var at = Render(); // the model's own checker texture, lit from the camera's side
            var row = new List<Color>();
            for (int x = 20; x < 44; x++) row.Add(at(x, 20));
            Assert.Contains(row, c => c.B > 150 && c.R < 100); // blue and white squares
            Assert.Contains(row, c => c.R > 200 && c.B > 200);

            int robot = E(Mesh.LoadAnim("robot"));
            int arm = E(Entity.GetChild(robot, 0));
            Assert.Equal(new object[] { 1, "arm", "body" }, new object[] { Entity.CountChildren(robot), Entity.Name(arm), Entity.Name(robot) });
            Near(new Vector3(1.5f, 0, 0), Entity.Position(arm));
            int holder = E(Entity.CreatePivot());
            Entity.Position(holder, 0, 5, 0);
            int held = E(Mesh.LoadAnim("robot", holder));
            E(Entity.GetChild(held, 0));
            Assert.Equal(holder, Entity.GetParent(held));
            Near(new Vector3(1.5f, 5, 0), Entity.Position(made[^1], true));

            Entity.Animate(robot);
            BliXNA.UpdateWorld(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.5)));
            Assert.Equal(90, Entity.Yaw(arm), 1); // a quarter of the 2 s turn
            Near(new Vector3(1.5f, 0, 0), Entity.Position(arm));
            BliXNA.UpdateWorld(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1.5))); // the clip's end loops to its start
            Assert.Equal(0, Entity.Yaw(arm), 1);
            // The elapsed times add up: 0.5 + 1.5 + 4.5 = 6.5 s. With 2 s clips that is 0.5 s into
            // the fourth pass, 90 degrees again.
            BliXNA.UpdateWorld(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(4.5))); // over two clips: at 0.5 s again
            Assert.Equal(90, Entity.Yaw(arm), 1);
            int still = E(Entity.CreatePivot()); // one keyframe, at 0
            Entity.GetEntity(still).addKeyframe(new AnimationModelContentWin.Keyframe(TimeSpan.Zero, 0, Matrix.CreateTranslation(1, 2, 3)));
            Entity.Animate(still);
            BliXNA.UpdateWorld(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.5)));
            // With one keyframe there is no span to play, so the pose at 0 holds as time passes.
            Near(new Vector3(1, 2, 3), Entity.Position(still));
        }

        [Fact]
        public void TerrainHeightsAreReadInterpolatedScaledModifiedAndDrawn()
        {
            int cam = Scene();
            int land = E(Terrain.Load("heightmap")); // 33x33, black (0) in the middle, white (1) in the corners
            Assert.Equal(new[] { 33f, 0f, 1f }, new[] { Terrain.Size(land), Terrain.Height(land, 16, 16), Terrain.Height(land, 0, 0) });

            Terrain.Modify(land, 16, 16, 0.5f);
            Entity.Scale(land, 1, 4, 1);
            // Height 0.5 at (16, 16), times the y scale of 4, gives 2.
            Assert.Equal(2, Terrain.Y(land, 16, 0, -16), 3); // the grid runs along -z
            // Halfway between columns 16 and 17: their mean height times 4, which is their sum
            // times 2.
            Assert.Equal((0.5f + Terrain.Height(land, 17, 16)) * 2, Terrain.Y(land, 16.5f, 0, -16), 3);

            int grass = Texture.Load("grass");
            Texture.freeTextures.Push(grass); // its handle freed: the next texture takes it
            Assert.Equal(grass, Texture.Load("grass"));
            Entity.Texture(land, grass);
            Light.Ambient(255, 255, 255);
            Entity.Position(cam, 16, 10, -16);
            // Camera set 10 above the grid's middle and pitched to look straight down at it.
            Entity.Turn(cam, -90, 0, 0);
            Color c = Render()(32, 24);
            Assert.True(c.G > 100 && c.G > c.R && c.G > c.B, c.ToString());
            ((terrain)Entity.GetEntity(land)).setColor(new Color(255, 0, 0)); // its own paint, under the entity's colour
            Color red = Render()(32, 24);
            ((terrain)Entity.GetEntity(land)).setColor(Color.White);
            Entity.Alpha(land, 0.5f);
            Color half = Render()(32, 24);
            Entity.Color(land, 128, 128, 128);
            Entity.Alpha(land, 1);
            Color grey = Render()(32, 24);
            Assert.True(red.G < 8 && red.R > 16, red.ToString());
            Assert.InRange(grey.G, 60, 68); // half its colour, not a quarter
            Assert.InRange(half.G, 28, 36); // BasicEffect's colour comes premultiplied and the blend takes alpha again: a quarter
        }

        [Fact]
        public void SpritesFaceTheCameraAndAreScaledHandledAndRotated()
        {
            int cam = Scene();
            int spark = E(Sprite.Load("spark")); // a yellow disc on clear, 2 units wide at 5 away: about 12 pixels
            var at = Render();
            Color yellow = new Color(255, 224, 32), back = new Color(0, 0, 80);
            Assert.Equal(new[] { yellow, back }, new[] { at(32, 24), at(42, 24) });

            Entity.Position(cam, 5, 0, 0);
            Entity.Turn(cam, 0, 90, 0); // seen from the side it still faces the camera
            Assert.Equal(yellow, Render()(32, 24));
            Sprite.ViewMode(spark, 1); // free: turned as the entity, so edge-on from the side
            Assert.Equal(back, Render()(32, 24));
            Sprite.ViewMode(spark, 0);
            Entity.Position(cam, 0, 0, 5);
            Entity.Rotate(cam, 0, 0, 0);

            Sprite.Scale(spark, 2, 2);
            // At scale 2 the disc is about 24 pixels across, reaching x 44.
            Assert.Equal(yellow, Render()(40, 24));
            Sprite.Scale(spark, 2, 2); // the same size again, not twice it
            // A doubled scale would reach past x 52.
            Assert.Equal(back, Render()(52, 24));
            int copy = E(Entity.Copy(spark));
            Entity.Hide(spark);
            Sprite.Rotate(copy, 0); // rebuilt at the copied size
            Assert.Equal(yellow, Render()(40, 24));
            Entity.Hide(copy);
            Entity.Show(spark);
            Sprite.Scale(spark, 1, 1);
            Sprite.Handle(spark, -1, -1); // the lower left corner at the sprite's position
            at = Render();
            // With the handle at its lower left, the disc lies up and right of its position,
            // around (38, 18).
            Assert.Equal(new[] { back, yellow }, new[] { at(32, 24), at(38, 18) });
            Sprite.Rotate(spark, 45); // anticlockwise: the disc now straight above
            at = Render();
            // Turned 45 degrees, the disc's middle is about 9 pixels straight above the position.
            Assert.Equal(new[] { back, yellow }, new[] { at(38, 18), at(32, 15) });
        }

        [Fact]
        public void EntitiesCollideInUpdateWorldAndAreQueriedAndReset()
        {
            Scene();
            GameTime frame = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1 / 60.0));
            int ball = E(Mesh.CreateSphere()), wall = E(Mesh.CreateSphere()), far = E(Entity.CreatePivot());
            int box = E(Mesh.CreateCube()), rock = E(Entity.CreatePivot()), high = E(Entity.CreatePivot());
            Entity.Position(ball, -5, 0, 0);
            Entity.Position(far, 0, 50, 0);
            Entity.Position(box, 0, 0, -10);
            Entity.Position(rock, -5, 0, -10);
            Entity.Position(high, 0, 50, -10);
            Entity.Radius(rock, 0.5f);
            BliXNA.UpdateWorld(frame); // each starts from where it was put, not from where it was made
            Entity.Type(ball, 11);
            Entity.Type(far, 11);
            Entity.Type(wall, 12);
            Entity.Type(rock, 13);
            Entity.Type(high, 14); // tested before the box, and far from the rock
            Entity.Type(box, 14);
            Collision.Create(11, 12, 1, 1);
            Collision.Create(13, 14, 2, 2);

            Entity.Move(ball, 4, 0, 0); // into the wall ball: radii 1 + 1
            Entity.Move(rock, 5, 0, 0); // into the cube's face at x -1, sliding
            BliXNA.UpdateWorld(frame);

            Assert.Equal(new[] { 1, wall, 0 }, new[] { Collision.Count(ball), Collision.Entity(ball, 1), Collision.Count(far) });
            // The normal points from the wall ball back toward the mover.
            Near(new Vector3(-1, 0, 0), Collision.Position(ball, 1));
            Near(new Vector3(-1, 0, 0), Collision.Normal(ball, 1));
            Assert.Equal(-5, Entity.X(ball), 3); // stopped where it was
            Assert.Equal(new[] { 1, box }, new[] { Collision.Count(rock), Collision.Entity(rock, 1) });
            Assert.Equal(-1, Collision.NX(rock, 1), 2);
            // It stops at the face at x -1, less the rock's radius of 0.5.
            Assert.Equal(-1.5f, Entity.X(rock), 1); // stopped against the face
            Entity.Reset(ball);
            // Reset clears the collisions recorded for it.
            Assert.Equal(0, Collision.Count(ball));
            Entity.Type(ball, 14); // no longer type 11: it passes through the wall ball
            Entity.Move(ball, 4, 0, 0);
            BliXNA.UpdateWorld(frame);
            // -5 + 4 = -1, reached without a stop.
            Assert.Equal(new[] { 0, -1 }, new[] { Collision.Count(ball), (int)Math.Round(Entity.X(ball)) });
        }

        [Fact]
        public void TFormDeltaAndVectorHelpersConvertBetweenEntitySpaces()
        {
            int a = E(Entity.CreatePivot()), b = E(Entity.CreatePivot()), right = E(Entity.CreatePivot()), above = E(Entity.CreatePivot());
            Entity.Position(a, 10, 0, 0);
            Entity.Turn(a, 0, 90, 0);
            Entity.Position(right, 1, 0, 0);
            Entity.Position(above, 0, 1, 0);

            // a is at x 10 with its -z turned to world -x, so one unit forward is x 9.
            Near(new Vector3(9, 0, 0), BliXNA.TFormPoint(0, 0, -1, a, 0));
            Near(new Vector3(0, 0, -1), BliXNA.TFormPoint(9, 0, 0, 0, a));
            Near(new Vector3(-1, 0, 0), BliXNA.TFormVector(0, 0, -1, a, 0));
            Near(new Vector3(0, 0, -1), BliXNA.TFormVector(-1, 0, 0, 0, a));
            BliXNA.TFormNormal(0, 0, -2, a, 0);
            // The normal comes back at length 1 whatever its input length.
            Assert.Equal(-1, BliXNA.TFormedX(), 3);

            Assert.Equal(new[] { -90f, 90f }, new[] { BliXNA.DeltaYaw(b, right), BliXNA.DeltaPitch(b, above) });
            Assert.Equal(new[] { -90f, -90f }, new[] { BliXNA.VectorYaw(1, 0, 0), BliXNA.VectorPitch(0, 1, 0) });
        }

        [Fact]
        public void CamerasCullAndProjectFromWhereTheyStandBeforeAnyFrameAndAreNotCopied()
        {
            int cam = E(Camera.Create());
            Entity.Position(cam, 0, 0, 5);
            camera view = (camera)Entity.GetEntity(cam);
            BoundingSphere front = new BoundingSphere(Vector3.Zero, 1), behind = new BoundingSphere(new Vector3(0, 0, 10), 1);
            // Before any frame is drawn, the camera at z 5 looks down -z: the origin is ahead and
            // z 10 is behind.
            Assert.Equal(new[] { true, false }, new[] { view.canSee(front), view.canSee(behind) });
            Entity.Turn(cam, 0, 180, 0);
            Assert.Equal(new[] { false, true }, new[] { view.canSee(front), view.canSee(behind) });
            Camera.Zoom(cam, 4); // narrower: a ball 3 to the side of the one behind is out of sight
            Assert.False(view.canSee(new BoundingSphere(new Vector3(3, 0, 10), 1)));
            Entity.Rotate(cam, 0, 0, 0); // facing the origin again
            Camera.Project(cam, 0, 0, 0);
            Assert.Equal(new Vector2(32, 24), new Vector2(Camera.ProjectedX(), Camera.ProjectedY()));

            int count = Entity.Count();
            // Copying a camera makes nothing and returns 0.
            Assert.Equal(new[] { 0, count }, new[] { Entity.Copy(cam), Entity.Count() });
        }
    }
}
