/*
 * Gives an XNA game a set of static helper routines that are reached mostly through integer
 * handles. InitBliXNA stores the game, creates the ContentManager and starts graphics and input,
 * so it must run before any member that touches gmGame or gmContent. Files and fonts are 1-based
 * indexes into lists, and a failed file open returns 0. Entity handles are keys into
 * Entity.mdEntities, and in the TForm functions 0 means world space. Each TForm call leaves its
 * result in one shared field that TFormedX/Y/Z read back, and the class also tracks a current
 * directory and a content subfolder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using System.Linq;
using System.Text;
using System.IO;
using System.Reflection;

namespace GarveNo
{
	/// <summary>
	/// Most state is static, so only the InitBliXNA call needs an instance; every other public
	/// member is reached through the class itself.
	/// </summary>
	public class BliXNA
	{

		/// <summary>
		/// Same as the three-argument overload with right-handed coordinates.
		/// </summary>
		public void InitBliXNA (Game thisGame, string contentFolder)
		{
			InitBliXNA (thisGame, contentFolder, false);
		}

		public void InitBliXNA (Game thisGame, string contentFolder, bool lefthandedCoords)
		{
			gmGame = thisGame;

			Graphics.Init (thisGame);

			gmContent = new ContentManager (gmGame.Services, contentFolder);
						
			// The left-handed flag is read later by TFormPoint and TFormVector, which mirror axes
			// when it is set; gfRotateModifier stays 0 otherwise.
			gbLefthandedCoords = lefthandedCoords;
			if (gbLefthandedCoords) {
				gfRotateModifier = 180;
			}

			// With a variable time step, XNA calls Update and Draw as often as it can instead of
			// at a fixed rate, so GameTime values vary from frame to frame.
			gmGame.IsFixedTimeStep = false;

			Joy.Init ();
			Key.Init ();
			Mouse.Init ();
			// The trailing separator is trimmed so that ChangeDir can combine paths onto this
			// value and parentFolder can split it.
			gsCurrentDir = AppContext.BaseDirectory.TrimEnd (Path.DirectorySeparatorChar);

			debugLogDelete ();

			// The value is only recorded for RndSeed to report until SeedRnd replaces it.
			gmRandomSeed = (int)Rnd (0, int.MaxValue);
		}

		#region Window system
		/// <summary>
		/// gmGame is static and set only by InitBliXNA, so this throws a NullReferenceException if
		/// called first.
		/// </summary>
		public static void AppTitle (string title)
		{
			gmGame.Window.Title = title;
		}
		#endregion

		#region Internal Coding Functions
		static GameTime gmGameTime = new GameTime ();
		static Random gmRandom = new Random ();

		const int kiSecondsInMilliseconds = 1000;
		const int kiMinutesInMilliseconds = 60000;
		const int kiHoursInMilliseconds = 3600000;
		
		// Returns the milliseconds elapsed since midnight
		public static int MilliSecs ()
		{
			// Worked example: at 01:02:03.004 the sum is 4 + 3000 + 120000 + 3600000 = 3723004.
			// The largest value, 86399999, fits an int, and the count drops back to 0 at midnight.
			int ms;
			DateTime now = DateTime.Now; // one clock read for every part

			ms = now.Millisecond;
			ms += now.Second * kiSecondsInMilliseconds;
			ms += now.Minute * kiMinutesInMilliseconds;
			ms += now.Hour * kiHoursInMilliseconds;

			return ms;
		}

		/// <summary>
		/// Blocks the calling thread, so on the game thread no frame is updated or drawn until it
		/// returns.
		/// </summary>
		public static void Delay (int milliseconds)
		{
			System.Threading.Thread.Sleep (milliseconds);
		}

		#endregion

		public static Game gmGame;
		internal static ContentManager gmContent;
		internal static camera activeCamera;
		static string gsCurrentDir;

		// Xna fills the keyboard state between frames only, so the game thread cannot wait for a key here:
		// returns the code of a key hit this frame (the ASCII code for letters, digits, space, enter, escape), 0 while none.
		public int WaitKey ()
		{
			return (int)Key.hitKey ();
		}

		#region Internal Variables
		internal static bool gbLefthandedCoords = false;
		internal static float gfRotateModifier = 0;

		internal static LinkedList<light> maCameraList = new LinkedList<light> ();

		internal static ArrayList maSurfaceList = new ArrayList ();
		internal static Stack freeSurfaces = new Stack ();

		internal static ArrayList maBrushList = new ArrayList ();
		internal static Stack freeBrushes = new Stack ();

		internal static string gsContentPathExtension = "";

		static ArrayList maFileStreams = new ArrayList ();
		static ArrayList maFontList = new ArrayList ();
		static Stack freeFonts = new Stack ();	//stack of free handles indecies

		/// <summary>
		/// DebugLog appends to this list in memory; nothing in this class writes it to disk.
		/// </summary>
		public static ArrayList DebugLogMessages = new ArrayList ();
		#endregion
		#region Maths
		static int gmRandomSeed;


		// Seeds random so you can get the same results 
		public static void SeedRnd (int seed)
		{
			gmRandomSeed = seed;
			gmRandom = new Random (gmRandomSeed);
		}

		// returns the current seed number
		public static int RndSeed ()
		{
			return gmRandomSeed;
		}

		// returns a random number between 0 and max
		public static float Rnd (float max)
		{
			return Rnd (0, max);
		}

		// returns a random number between min and max
		public static float Rnd (float min, float max)
		{
			// NextDouble lies in [0,1), so the result lies in [min,max) and never reaches max; for
			// example, Rnd(2,4) with t = 0.25 gives 2.5.
			float r = max - min;
			float t = (float)gmRandom.NextDouble ();

			return min + (t * r);
		}

		// returns a RANDOM WHOLE number between 1 and high_value
		public static int Rand (int high_value)
		{
			
			return Rand (1, high_value);
		}

		// returns a RANDOM WHOLE number between low_value and high_value
		public static int Rand (int low_value, int high_value)
		{
			// Adding 1 to the upper bound makes it reachable after flooring. Rand(1,6) draws from
			// [1,7), and flooring yields 1 to 6; Rand(-3,-1) draws from [-3,0) and yields -3 to
			// -1.
			return (int)Math.Floor (Rnd (low_value, high_value + 1)); // down, also below zero
		}
					
		static Vector3 TFormed;

		// a trigonometry function
		public static float Sin (float angle)
		{
			angle *= 0.017453292f;
			return (float)Math.Sin (angle);

		}

		// a trigonometry function
		public static float Cos (float angle)
		{
			angle *= 0.017453292f;
			return (float)Math.Cos (angle);

		}

		// a trigonometry function
		public static float ACos (float c)
		{
			// Results are in degrees. ACos gives 0 to 180, ASin and ATan give -90 to 90, and ATan2
			// gives -180 to 180.
			return MathHelper.ToDegrees ((float)Math.Acos (c));
		}

		// a trigonometry function
		public static float ASin (float s)
		{
			return MathHelper.ToDegrees ((float)Math.Asin (s));
		}

		// a trigonometry function
		public static float ATan (float t)
		{
			return MathHelper.ToDegrees ((float)Math.Atan (t));
		}

		// a trigonometry function
		public static float ATan2 (float y, float x)
		{
			return MathHelper.ToDegrees ((float)Math.Atan2 (y, x));
		}

		public static Vector3 QuaternionToEuler (Quaternion rotation)
		{
			// The components are read with X and Y swapped, and the result swaps them back. The
			// angle computed from the atan2 of q0*q1 + q2*q3 is returned as Y, the asin term is
			// returned as X, and Z stays Z, all in degrees.
			float q0 = rotation.W;
			float q1 = rotation.Y;
			float q2 = rotation.X;
			float q3 = rotation.Z;

			Vector3 Angles;
			Angles = new Vector3 ();
			Angles.X = (float)Math.Atan2 (2 * (q0 * q1 + q2 * q3), 1 - 2 * (Math.Pow (q1, 2) + Math.Pow (q2, 2)));
			Angles.Y = (float)Math.Asin (2 * (q0 * q2 - q3 * q1));
			Angles.Z = (float)Math.Atan2 (2 * (q0 * q3 + q1 * q2), 1 - 2 * (Math.Pow (q2, 2) + Math.Pow (q3, 2)));


			return new Vector3 () { Y = MathHelper.ToDegrees (Angles.X), X = MathHelper.ToDegrees (Angles.Y), Z = MathHelper.ToDegrees (Angles.Z) };

		}



		/// <summary>
		/// Remaps the magnitude of x from the range a..b to the range c..d and then restores the
		/// sign of x. Since c - c is zero, the factor is d - c. Example: MathRemap(-5, 0, 10, 100,
		/// 200) gives i = -1, q = 0.5, y = 150, and returns -150.
		/// </summary>
		public static float MathRemap (float x, float a, float b, float c, float d)
		{
			float y;

			int i = Math.Sign (x);
			// Math.Sign gives 0 for x = 0; forcing it to 1 keeps the mapped value instead of
			// multiplying it away.
			if (i == 0) {
				i = 1;
			}
			x = Math.Abs (x);
			// Magnitudes above b saturate at d, and magnitudes below a are raised to a and so map
			// to c.
			if (x > b) {
				y = d;
			} else {
				if (x < a) {
					x = a;
				}
				float q = (x - a) / (b - a);
				y = c + (d - c - (c - c)) * q;
			}


			return y * i;
		}
		#endregion

		#region User/Extended Application Methods
		public void End ()
		{
			gmGame.Exit ();
		}


		#endregion
		#region Conversion Methods
		/// <summary>
		/// Font handles are 1-based list positions. A handle popped from freeFonts overwrites its
		/// old slot; otherwise the font is appended and its handle is the new count.
		/// </summary>
		static void assignFontID (font font)
		{
			int id;

			// we need to grab one from free handles list somewhere or a create a new one

			if (freeFonts.Count > 0) {
				id = (int)freeFonts.Pop ();

				maFontList [id - 1] = font;
			} else {
				id = maFontList.Count + 1;
				maFontList.Add (font);
			}

			font.index = id;
		}
		#endregion

		#region Entity Functions
		/// <summary>
		/// The vector runs from the target to the source entity. It is rotated by the conjugate of
		/// the source's global rotation, which for a unit quaternion is its inverse, so it is
		/// expressed in the source's own axes before yaw is taken.
		/// </summary>
		public static float DeltaYaw (int src_entity, int dest_entity)
		{
			entity entity = Entity.mdEntities [src_entity];
			entity targetEntity = Entity.mdEntities [dest_entity];

			Vector3 localVector = entity.PositionGlobal - targetEntity.PositionGlobal;
			localVector = Vector3.Transform (localVector, Quaternion.Conjugate (entity.RotationGlobal));

			// VectorYaw's sign is negated for the yaw result.
			return -VectorYaw (localVector);

		}

		/// <summary>
		/// Builds the same local vector as DeltaYaw but returns the pitch unnegated.
		/// </summary>
		public static float DeltaPitch (int src_entity, int dest_entity)
		{
			entity entity = Entity.mdEntities [src_entity];
			entity targetEntity = Entity.mdEntities [dest_entity];

			Vector3 localVector = entity.PositionGlobal - targetEntity.PositionGlobal;
			localVector = Vector3.Transform (localVector, Quaternion.Conjugate (entity.RotationGlobal));

			return VectorPitch (localVector);
		}

		public static float VectorYaw (float x, float y, float z)
		{
			return VectorYaw (new Vector3 (x, y, z));
		}

		/// <summary>
		/// Only the X and Z components matter. A vector along +Z gives 0 and a vector along +X
		/// gives atan2(0,1) - 90 = -90.
		/// </summary>
		public static float VectorYaw (Vector3 vector)
		{
			Vector2 xz = new Vector2 (vector.X, vector.Z);
			// Without this check, atan2(0,0) = 0 would yield -90 for a purely vertical or zero
			// vector; returning 0 keeps such vectors at yaw 0.
			if (xz == Vector2.Zero) {
				return 0;
			}

			return MathHelper.ToDegrees ((float)Math.Atan2 (xz.Y, xz.X)) - 90;
		}

		public static float VectorPitch (float x, float y, float z)
		{
			return VectorPitch (new Vector3 (x, y, z));
		}

		public static float VectorPitch (Vector3 vector)
		{
			// The sign comes from -Y, so vectors pointing up get a negative pitch and vectors
			// pointing down a positive one.
			float f = Math.Sign (-vector.Y);
			float yaw = VectorYaw (vector);

			// Rotating by the vector's own yaw turns its horizontal part onto +Z. For (1,0,0) the
			// yaw is -90, and the rotation gives (0,0,1).
			Matrix m = Matrix.CreateRotationY (MathHelper.ToRadians (yaw));
			vector = Vector3.Transform (vector, m);
			vector = Vector3.Normalize (vector);


			// Vector3.Backward is +Z in XNA, so the angle to it after the yaw rotation is the
			// elevation. For (0,1,1) the dot is 0.707, so acos gives 45 and the result is -45; for
			// (0,1,0) the result is -90.
			float a = Vector3.Dot (vector, Vector3.Backward);
			float pitch = MathHelper.ToDegrees ((float)Math.Acos (a)) * f;

			return pitch;
		}



		#endregion

		/// <summary>
		/// Handles outside 1..count give null rather than an exception.
		/// </summary>
		static font getFontFromIndex (int index)
		{
			font f = null;

			if (index > 0 && index <= maFontList.Count) {
				f = (font)maFontList [index - 1];
			}
			return f;
		}

		#region TForms and EntityHandle Functions
		public static Vector3 TFormPoint (float x, float y, float z, int source_entity, int dest_entity)
		{
			return TFormPoint (new Vector3 (x, y, z), source_entity, dest_entity);
		}

		/// <summary>
		/// Handle 0 stands for world space and uses the identity. Otherwise the source's Matrix is
		/// followed by the inverse of the destination's Matrix. XNA multiplies row vectors, so in
		/// m1 * m2 the m1 transform is applied first.
		/// </summary>
		public static Vector3 TFormPoint (Vector3 position, int source_entity, int dest_entity)
		{

			Matrix m1, m2;
			if (source_entity == 0) {
				m1 = Matrix.Identity;
			} else {
				entity e1 = Entity.mdEntities [source_entity];
				m1 = e1.Matrix;
			}

			if (dest_entity == 0) {
				m2 = Matrix.Identity;
			} else {
				entity e2 = Entity.mdEntities [dest_entity];
				m2 = Matrix.Invert (e2.Matrix);
				// The Z-flipping scale and the negated input Z are applied only when a destination
				// entity is given; world-space destinations are left unmirrored.
				if (gbLefthandedCoords) {
					m2 *= Matrix.CreateScale (new Vector3 (1, 1, -1));
					position.Z = -position.Z;
				}
			}

			// The result is also stored in the shared TFormed field, so TFormedX/Y/Z read the most
			// recent TForm result, and any later TForm call replaces it.
			TFormed = Vector3.Transform (position, m1 * m2);

			return TFormed;
		}

		public static Vector3 TFormVector (float x, float y, float z, int source_entity, int dest_entity)
		{		
			return TFormVector (new Vector3 (x, y, z), source_entity, dest_entity);
		}

		/// <summary>
		/// Directions take scale and rotation but no translation. Example: a source scaled by 2
		/// with no rotation and destination 0 maps (1,0,0) to (2,0,0). A destination undoes
		/// rotation first and then divides by its scale.
		/// </summary>
		public static Vector3 TFormVector (Vector3 vector, int source_entity, int dest_entity)
		{
			
			Matrix m1, m2;
			if (source_entity == 0) {
				m1 = Matrix.Identity;
			} else {
				entity e1 = Entity.mdEntities [source_entity];
				m1 = Matrix.CreateScale (e1.Scale) * Matrix.CreateFromQuaternion (e1.RotationGlobal);
			}
			
			if (dest_entity == 0) {
				m2 = Matrix.Identity;
			} else {
				entity e2 = Entity.mdEntities [dest_entity];
				m2 = Matrix.CreateFromQuaternion (Quaternion.Conjugate (e2.RotationGlobal)) * Matrix.CreateScale (Vector3.One / e2.Scale);
								
			}
		
			TFormed = Vector3.Transform (vector, m1 * m2);
			// In left-handed mode X and Y of the result are negated. Unlike TFormPoint, this
			// happens even when both handles are 0.
			if (gbLefthandedCoords) {
				TFormed.X = -TFormed.X;
				TFormed.Y = -TFormed.Y;
			}
			return TFormed;
		}

		public static Vector3 TFormNormal (float x, float y, float z, int source_entity, int dest_entity)
		{
			return TFormNormal (new Vector3 (x, y, z), source_entity, dest_entity);
		}

		public static Vector3 TFormNormal (Vector3 vector, int source_entity, int dest_entity)
		{
			// TFormVector writes TFormed as well, and this normalized value then replaces it.
			TFormed = Vector3.Normalize (TFormVector (vector, source_entity, dest_entity));
			return TFormed;
		}

		// get the x component of the result from the last tform function
		public static float TFormedX ()
		{


			return TFormed.X;
		}

		// get the y component of the result from the last tform function
		public static float TFormedY ()
		{
			return TFormed.Y;
		}

		// get the z component of the result from the last tform function
		public static float TFormedZ ()
		{
			return TFormed.Z;
		}
		#endregion

		#region Filesystem
		/// <summary>
		/// Cuts from the last '.' to the end of the whole string, so "model.x.png" becomes
		/// "model.x"; text without a '.' is returned unchanged.
		/// </summary>
		internal static string removeFileExtension (string txt)
		{
			int i = txt.LastIndexOf (".");
			if (i != -1) {
				int diff = txt.Length;
				diff -= i;
				txt = txt.Remove (i, diff);
			}
			return txt;
		}

		public static bool ChangeDir (string path)
		{
			bool Success = true;

			// Both separator styles become the platform separator, so paths given with either '\'
			// or '/' are handled alike.
			path = path.Replace ('\\', '/').Replace ('/', Path.DirectorySeparatorChar);

			string newPath = gsCurrentDir;

			if (Path.IsPathRooted (path)) {
				// absolute path taken in
				newPath = path;
			} else {
				// relative path
				while (path.Length >= 3 && path.Substring (0, 3) == ".." + Path.DirectorySeparatorChar) {
					newPath = parentFolder (newPath);
					path = path.Substring (3);			
				}

				newPath = Path.Combine (newPath, path);
			}

			// The stored directory and the process working directory change only if the target
			// exists; otherwise both stay as they were and the method returns false.
			if (Directory.Exists (newPath)) {
				gsCurrentDir = newPath;
				Directory.SetCurrentDirectory (newPath);
			} else {
				Success = false;
			}

			return Success;
		}

		public static string CurrentDir ()
		{
			return gsCurrentDir;
		}

		/// <summary>
		/// The path is kept relative to gmContent.RootDirectory in gsContentPathExtension, and an
		/// empty extension means the content root itself.
		/// </summary>
		public static bool ChangeContentDir (string path)
		{
			bool Success = true;		

			path = path.Replace ('\\', '/').Replace ('/', Path.DirectorySeparatorChar);

			{
				string newPath = gsContentPathExtension;

				if (Path.IsPathRooted (path)) {
					// absolute path taken in
					newPath = path;
				} else if (path != ".." + Path.DirectorySeparatorChar) {
					// relative path
					while (path.Length >= 3 && path.Substring (0, 3) == ".." + Path.DirectorySeparatorChar) {
						newPath = parentFolder (newPath);
						path = path.Substring (3);			
					}

					newPath = Path.Combine (newPath, path);

				} else if (path == ".." + Path.DirectorySeparatorChar) {
					newPath = "";
				}

				// An empty result is accepted without an existence check. Any other result must
				// exist under the content root, or the old extension is kept and false is
				// returned.
				if (newPath != "") {
					if (Directory.Exists (gmContent.RootDirectory + Path.DirectorySeparatorChar + newPath)) {
						gsContentPathExtension = newPath;
					} else {
						Success = false;
					}

				} else {
					gsContentPathExtension = newPath;
				}
			}
			return Success;
		}

		static string parentFolder (string currentPath)
		{
			string retStr = "";

			// Every segment except the last is joined back with a trailing separator. "/game/bin"
			// splits into "", "game" and "bin" and becomes "/game/", while a single segment such
			// as "data" becomes "".
			string[] arr = Path.TrimEndingDirectorySeparator (currentPath).Split (new char[] { Path.DirectorySeparatorChar });

			for (int i = 0; i < arr.Length - 1; i++) {
				retStr += arr [i] + Path.DirectorySeparatorChar;
			}	
			return retStr;
		}

		public static string CurrentContentDir ()
		{
			return Path.Combine (gmContent.RootDirectory, gsContentPathExtension);
		}

		/// <summary>
		/// Returns the content subfolder with a trailing separator, or "" for the root, so the
		/// result can be placed directly before a file name.
		/// </summary>
		internal static string contentPathAdd ()
		{
			string folder = gsContentPathExtension;
			if (folder != "") {
				folder += Path.DirectorySeparatorChar;
			}
			return folder;
		}

		public static int OpenFile (string filename)
		{
			return OpenFile (filename, false);
		}

		/// <summary>
		/// FileMode.Open fails if the file is missing, and the failure shows up as handle 0.
		/// </summary>
		public static int OpenFile (string filename, bool fromContentFolder)
		{
			fileOpenWithContentPath (ref filename, fromContentFolder);
	
			return openFileGeneric (filename, FileMode.Open, FileAccess.ReadWrite, fromContentFolder);

		}

		public static int WriteFile (string filename)
		{
			return WriteFile (filename, false);
		}

		/// <summary>
		/// FileMode.Create makes the file, or truncates it if it already exists.
		/// </summary>
		public static int WriteFile (string filename, bool fromContentFolder)
		{
			fileOpenWithContentPath (ref filename, fromContentFolder);

			return openFileGeneric (filename, FileMode.Create, FileAccess.Write, fromContentFolder);
		}

		public static int ReadFile (string filename)
		{
			return ReadFile (filename, false);
		}

		public static int ReadFile (string filename, bool fromContentFolder)
		{
			int handle = 0;

			fileOpenWithContentPath (ref filename, fromContentFolder);

			// A missing file returns 0 before any open is attempted.
			if (File.Exists (filename)) {
				handle = openFileGeneric (filename, FileMode.Open, FileAccess.Read, fromContentFolder);
			}
			return handle;
		}

		/// <summary>
		/// The handle is the list count after the add, which makes handles 1-based; 0 means the
		/// open failed. Closed slots are nulled and never reused, so the list only grows.
		/// </summary>
		static int openFileGeneric (string filename, FileMode mode, FileAccess access, bool fromContentFolder)
		{
			@file f = new @file (filename, mode, access);
			int fileHandle = 0;
			if (!f.Error) {

				maFileStreams.Add (f);
				fileHandle = maFileStreams.Count;
			}
			return fileHandle;
		}

		static void fileOpenWithContentPath (ref string filename, bool fromContentFolder)
		{
			if (fromContentFolder) {
				// Relative to the content root plus the current content subfolder, for example
				// Root/sub/name.
				filename = gmContent.RootDirectory + Path.DirectorySeparatorChar + contentPathAdd () + filename;
			}
		}

		public static void CloseFile (int filehandle)
		{
			((@file)maFileStreams [filehandle - 1]).Close ();
			maFileStreams [filehandle - 1] = null; // the handles of files opened later stay as they are
		}


		public static string ReadLine (int filehandle)
		{
			// @file is a struct, so the cast yields a copy. The write-back below is what lets Eof
			// see the flag set here. ReadLine gives null at end of stream.
			@file file = (@file)maFileStreams [filehandle - 1];
			string str = file.sr.ReadLine ();
			if (str == null) {
				file.eof = true;
			}
			maFileStreams [filehandle - 1] = file;
			return str;
		}



		public static void WriteLine (int filehandle, string mystring)
		{
			((@file)maFileStreams [filehandle - 1]).sw.WriteLine (mystring);
		}

		public static int ReadByte (int filehandle)
		{
			
			return ((@file)maFileStreams [filehandle - 1]).fileStream.ReadByte ();
		}

		public static void WriteByte (int filehandle, int mybyte)
		{
			((@file)maFileStreams [filehandle - 1]).fileStream.WriteByte ((byte)mybyte);
		}

		/// <summary>
		/// WriteInt stores the least significant byte first. Here the four bytes are passed to
		/// BitConverter in the order they are read. At end of stream ReadByte returns -1, which the
		/// byte cast turns into 255.
		/// </summary>
		public static int ReadInt (int filehandle)
		{
			@file file = (@file)maFileStreams [filehandle - 1];

			byte[] b;
			b = new byte[] { 
				(byte)file.fileStream.ReadByte (), 
				(byte)file.fileStream.ReadByte (), 
				(byte)file.fileStream.ReadByte (), 
				(byte)file.fileStream.ReadByte () 
			};

			return BitConverter.ToInt32 (b, 0);
		}

		public static void WriteInt (int filehandle, int myint)
		{
			@file file = (@file)maFileStreams [filehandle - 1];
			file.fileStream.WriteByte ((byte)myint);
			file.fileStream.WriteByte ((byte)(myint >> 8));
			file.fileStream.WriteByte ((byte)(myint >> 16));
			file.fileStream.WriteByte ((byte)(myint >> 24));
		}

		public static short ReadShort (int filehandle)
		{
			@file file = (@file)maFileStreams [filehandle - 1];

			byte[] b;
			b = new byte[] { 
				(byte)file.fileStream.ReadByte (), 
				(byte)file.fileStream.ReadByte () 
			};

			return BitConverter.ToInt16 (b, 0);
		}

		/// <summary>
		/// Only the low 16 bits of the int are written; 0x12345 becomes the bytes 0x45 and 0x23.
		/// </summary>
		public static void WriteShort (int filehandle, int myint)
		{
			@file file = (@file)maFileStreams [filehandle - 1];
			file.fileStream.WriteByte ((byte)myint);
			file.fileStream.WriteByte ((byte)(myint >> 8));
		}

		public static string ReadString (int filehandle)
		{
			@file file = (@file)maFileStreams [filehandle - 1];

			byte[] intBytes;
			intBytes = new byte[] { 
				(byte)file.fileStream.ReadByte (), 
				(byte)file.fileStream.ReadByte (), 
				(byte)file.fileStream.ReadByte (), 
				(byte)file.fileStream.ReadByte () 
			};

			// The format is a 4-byte length, least significant byte first, followed by one byte
			// per character, as written by WriteString. "Hi" is 2,0,0,0 followed by the two
			// character codes.
			int strLength = BitConverter.ToInt32 (intBytes, 0);

			string str = "";
			for (int i = 0; i < strLength; i++) {
				byte b = (byte)file.fileStream.ReadByte ();
				str += (char)b;
			}

			return str;
		}

		public static void WriteString (int filehandle, string mystring)
		{
			@file file = (@file)maFileStreams [filehandle - 1];

			int i = mystring.Length;
			file.fileStream.WriteByte ((byte)i);
			file.fileStream.WriteByte ((byte)(i >> 8));
			file.fileStream.WriteByte ((byte)(i >> 16));
			file.fileStream.WriteByte ((byte)(i >> 24));
			foreach (char c in mystring) {
				// Each char is cut to its low byte, so characters above 255 do not survive a round
				// trip.
				file.fileStream.WriteByte ((byte)c);
			}
		}

		public static float ReadFloat (int filehandle)
		{
			@file file = (@file)maFileStreams [filehandle - 1];
			byte[] b;
			b = new byte[] { 
				(byte)file.fileStream.ReadByte (), 
				(byte)file.fileStream.ReadByte (), 
				(byte)file.fileStream.ReadByte (), 
				(byte)file.fileStream.ReadByte ()
			};

			return BitConverter.ToSingle (b, 0);
		}

		public static void WriteFloat (int filehandle, float myfloat)
		{
			@file file = (@file)maFileStreams [filehandle - 1];

			// GetBytes and ToSingle in ReadFloat both use the machine's byte order, so the two
			// round-trip on the same platform.
			byte[] b = BitConverter.GetBytes (myfloat);
			file.fileStream.Write (b, 0, b.Length);
		}



		/// <summary>
		/// Reports only the flag that ReadLine sets. The byte, int, short, float and string readers
		/// never set it.
		/// </summary>
		public static bool Eof (int filehandle)
		{
			bool isEof = false;
			if (((@file)maFileStreams [filehandle - 1]).eof) {
				isEof = true;
			}
			return isEof;
		}

		// 0: nothing there, 1: a file, 2: a directory
		public static int FileType (string filename)
		{
			// The file check comes first, so a path that names a file returns 1.
			return File.Exists (filename) ? 1 : Directory.Exists (filename) ? 2 : 0;
		}

		/// <summary>
		/// Holds one open file. sw exists for Write or ReadWrite access and sr for Read or
		/// ReadWrite; the line readers and writers use these, while the binary helpers work on
		/// fileStream directly.
		/// </summary>
		struct @file
		{
			public string filename;
			public FileStream fileStream;
			public StreamWriter sw;
			public StreamReader sr;
			public bool eof;
			bool error;

			public @file (string filename, FileMode mode, FileAccess access)
			{
				this.filename = filename;
				sw = null;
				sr = null;
				eof = false;

				// Any exception from opening leaves fileStream null and Error true, and
				// openFileGeneric then returns handle 0 instead of storing the struct.
				try {
					fileStream = new FileStream (filename, mode, access);
				} catch {
					fileStream = null;
					error = true;
					return;
				}
				error = false;

				if (access == FileAccess.Write || access == FileAccess.ReadWrite) {
					sw = new StreamWriter (fileStream);
				}
				if (access == FileAccess.Read || access == FileAccess.ReadWrite) {
					sr = new StreamReader (fileStream);
				}
			}

			/// <summary>
			/// Closing sw first flushes text written with WriteLine into the stream before the
			/// stream itself is closed.
			/// </summary>
			public void Close ()
			{
				if (sw != null) {
					sw.Close ();
				}
				if (sr != null) {
					sr.Close ();
				}
				fileStream.Close ();
			}

			public bool Error {
				get {
					return error;
				}
			}
		}

		#endregion

		#region Strings

		/// <summary>
		/// Example: Left("hello",3) gives "hel". A length of 0 or less gives "", and a length past
		/// the end gives the whole string.
		/// </summary>
		public static string Left (string @string, int length)
		{
			if (@string != "" & length > 0) {
				if (length >= @string.Length) {
					return @string;
				}
				return @string.Substring (0, length);
			}
			return "";
		}

		/// <summary>
		/// Right("hello",2) gives "lo", and a length at or past the string's length gives the whole
		/// string.
		/// </summary>
		public static string Right (string @string, int length)
		{
			if (@string != "") {
				if (length >= @string.Length) {
					return @string;
				}
				return @string.Substring (@string.Length - length, length);
			}
			return "";
		}

		public static string Mid (string @string, int start)
		{
			return Mid (@string, start, 1);
		}

		/// <summary>
		/// start is 1-based, and count is clipped at the end. In Mid("hello",4,5), count becomes 5
		/// - 4 + 1 = 2, giving "lo". A start past the end gives "".
		/// </summary>
		public static string Mid (string @string, int start, int count)
		{
			if (@string != "" && start <= @string.Length) {
				if ((start - 1) + count > @string.Length) {
					count = @string.Length - start + 1;
				}
				return @string.Substring (start - 1, count);
			}
			return "";
		}

		public static int Instr (string @string, string findString)
		{
			return Instr (@string, findString, 1);
		}

		/// <summary>
		/// from and the result are both 1-based, and 0 means not found. Instr("hello","l") finds
		/// index 2 and returns 3.
		/// </summary>
		public static int Instr (string @string, string findString, int from)
		{
			if (@string != "") {
				int i = @string.IndexOf (findString, @from - 1, StringComparison.Ordinal);
				if (i != -1) {
					return @string.IndexOf (findString, @from - 1) + 1;
				}
			}

			return 0;
		}

		public static string Replace (string @string, string find, string replace)
		{
			return @string.Replace (find, replace);
		}

		/// <summary>
		/// Repeats the string the given number of times, and a count of 0 or less gives "".
		/// </summary>
		public static string String (string @string, int integer)
		{
			string newString = "";
			for (int i = 0; i < integer; i++) {
				newString += @string;
			}
			return newString;
		}

		public static char StringToChar (string @string)
		{
			return StringToChar (@string, 0);
		}

		/// <summary>
		/// Unlike Mid, the index here is 0-based.
		/// </summary>
		public static char StringToChar (string @string, int characterIndex)
		{
			char[] arr = @string.ToCharArray ();
			return arr [characterIndex];
		}

		/// <summary>
		/// Returns -1 for an empty string; otherwise it returns the code of the first character.
		/// </summary>
		public static int Asc (string @string)
		{
			if (@string == "") {
				return -1;
			}

			return (int)StringToChar (@string);
		}


		/// <summary>
		/// Pads with spaces on the right up to length. PadRight leaves longer strings unchanged
		/// rather than cutting them.
		/// </summary>
		public static string LSet (string @string, int length)
		{
			return @string.PadRight (length);
		}

		public static string RSet (string @string, int length)
		{
			return @string.PadLeft (length);
		}
		#endregion

		#region Execution
		public static string CurrentTime ()
		{
			return DateTime.Now.ToString ("HH:mm:ss");
		}

		/// <summary>
		/// The format is a two-digit day, an abbreviated month name and a four-digit year.
		/// </summary>
		public static string CurrentDate ()
		{
			return DateTime.Today.Date.ToString ("dd MMM yyyy");
		}

		public static void DebugLog (string message)
		{
			// Each entry gets the current general date and time in front and a period after.
			string msg = string.Format (@"{0:G}: {1}.", DateTime.Now, message);
			DebugLogMessages.Add (msg);
		}

		static void debugLogDelete ()
		{
			// Deletes any DebugLog.txt at the path that getTempPath supplies, so the log starts
			// fresh each time InitBliXNA runs.
			string filename = getTempPath () + "DebugLog.txt";

			if (File.Exists (filename)) {
				File.Delete (filename);
			}
		}

		public static void RuntimeError (string txt)
		{			
			throw new Exception (txt);
		}

		static string getTempPath ()
		{
			string winUser = "";

			return winUser;
		}


		#endregion

		#region Banks
		/// <summary>
		/// offset is a position in the bank's array, not in the stream. The return value is the
		/// number of bytes actually read, which may be fewer than count.
		/// </summary>
		public static int ReadBank (Bank bank, FileStream stream, int offset, int count)
		{
			return stream.Read (bank.data, offset, count);
		}

		public static void WriteBank (Bank bank, FileStream stream, int offset, int count)
		{
			stream.Write (bank.data, offset, count);
		}


		public class Bank
		{
			internal byte [] data;

			public Bank (int size)
			{
				data = new byte [size];
			}
		}

		/// <summary>
		/// Peek and Poke use BitConverter's machine byte order. offset plus the value's size must
		/// fit inside the bank, or the call throws.
		/// </summary>
		public static int PeekInt (Bank bank, int offset)
		{
			return BitConverter.ToInt32 (bank.data, offset);
		}

		public static short PeekShort (Bank bank, int offset)
		{
			return BitConverter.ToInt16 (bank.data, offset);
		}

		public static long PeekLong (Bank bank, int offset)
		{
			return BitConverter.ToInt64 (bank.data, offset);
		}

		public static byte PeekByte (Bank bank, int offset)
		{
			return bank.data [offset];
		}

		public static void PokeLong (Bank bank, int offset, long value)
		{
			BitConverter.GetBytes (value).CopyTo (bank.data, offset);
		}

		public static void PokeInt (Bank bank, int offset, int value)
		{
			BitConverter.GetBytes (value).CopyTo (bank.data, offset);
		}

		public static void PokeShort (Bank bank, int offset, short value)
		{
			BitConverter.GetBytes (value).CopyTo (bank.data, offset);
		}

		public static void PokeByte (Bank bank, int offset, byte value)
		{
			bank.data [offset] = value;
		}

		#endregion

		/// <summary>
		/// Values follow declaration order, from Pivot = 0 to BSP = 10.
		/// </summary>
		internal enum entityClasses
		{
			Pivot,
			Light,
			Camera,
			Mirror,
			Listener,
			Sprite,
			Terrain,
			Plane,
			Mesh,
			MD2,
			BSP
		}

		/// <summary>
		/// The public static fields of an enum type are its members, and each is read with a null
		/// target and returned boxed. Any other type throws.
		/// </summary>
		internal static Enum[] GetEnumValues (Type enumType)
		{

			if (enumType.BaseType == typeof(System.Enum)) {
				FieldInfo[] fields = enumType.GetFields (BindingFlags.Public | BindingFlags.Static);
				Enum[] enumArray = new Enum[fields.Length];
				for (int i = 0; i < enumArray.Length; i++) {
					enumArray [i] = (Enum)fields [i].GetValue (null);
				}
				return enumArray;
			}
			throw new Exception ("Given type is not an Enum type");
		}

		/// <summary>
		/// Collision is updated before animation, and only entities with animation data are
		/// advanced by the frame's GameTime.
		/// </summary>
		public static void UpdateWorld (GameTime time)
		{
			Collision.UpdateWorld ();
		
			foreach (KeyValuePair<int, entity> item in Entity.mdEntities) {
				entity entity = item.Value;
				if (entity.hasAnimationData) {
					entity.updateAnimation (time);
				}
			}
		}

		#region Fonts

		/// <summary>
		/// Returns the font's 1-based handle, which SetFont takes.
		/// </summary>
		public static int LoadFont (string file)
		{
			font font = new font (file);

			assignFontID (font);

			return font.index;
		}

		public static void SetFont (int piFont)
		{
			// For an unknown handle getFontFromIndex returns null, and reading mfont then throws a
			// NullReferenceException.
			font f = getFontFromIndex (piFont);
			
			gmFont = f.mfont;
		}

		public static int FontWidth ()
		{
			// The width of "W" serves as the character width.
			return (int)gmFont.MeasureString ("W").X;
		}

		public static int FontHeight ()
		{
			return gmFont.LineSpacing;
		}

		public static int StringHeight (string text)
		{
			return (int)gmFont.MeasureString (text).Y;
		}

		public static int StringWidth (string text)
		{
			return (int)gmFont.MeasureString (text).X;
		}

		/// <summary>
		/// Set only by SetFont. The measuring methods above use it, so a font must be selected
		/// first.
		/// </summary>
		internal static SpriteFont gmFont;

		#endregion

	}

	/// <summary>
	/// The KeyFrame Structure
	/// </summary>
	public struct KeyFrame
	{
		public float value;
		public TimeSpan time;

		public KeyFrame (float value, TimeSpan time)
		{
			this.value = value;
			this.time = time;
		}
	}
}
