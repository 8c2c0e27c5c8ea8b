/*
 * Provides a static, index-based front end to terrain entities. Load constructs a terrain from a
 * content asset and registers it through Entity.assignEntityID, returning the index that every
 * other method uses to look it up in Entity.mdEntities. Each query checks that the slot holds an
 * entity of the Terrain class before casting and delegating. The methods differ on failure: X, Y
 * and Z throw for a missing entity and for a non-terrain; Position, Height and Modify throw only
 * for a missing one; Shading, Size and Dimensions do nothing or return zero.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace GarveNo {
  public class Terrain {
    public static int Load (string file)
    {
      // Parent 0 is passed when none is given.
      return (Terrain.Load (file, 0));
    }

    public static int Load (string file, int parent)
    {
      entity entity = new terrain (Graphics.gmGraphics.GraphicsDevice, BliXNA.gmGame, BliXNA.contentPathAdd () + BliXNA.removeFileExtension (file));

      Entity.assignEntityID (entity, parent);

      return (entity.index);
    }

    public static void Shading (int terrain, bool enable)
    {
      entity entity = Entity.mdEntities [terrain];

      if (entity != null)
      {
        if (entity.entityClass == BliXNA.entityClasses.Terrain)
        {
          terrain _terrain = (terrain)entity;

          // setShading runs only when the requested state differs from mbShaded, so repeated calls
          // with the same value do nothing.
          if (_terrain.mbShaded != enable)
          {
            _terrain.setShading (enable);
          }
        }
      }
    }

    public static float X (int terrain, float x, float y, float z)
    {
      return X(terrain, new Vector3(x,y,z));
    }

    public static float X (int terrain, Vector3 position)
    {
      float _position = 0;

      entity entity = Entity.mdEntities [terrain];

      if (entity == null)
      {
        throw new Exception ("Entity index out of range");
      }
      if (entity.entityClass == BliXNA.entityClasses.Terrain)
      {
        terrain _terrain = (terrain)entity;

        // Takes one component of the position the terrain returns for the given point; Y and Z
        // follow the same pattern with their own component.
        _position = _terrain.getInterpolatedPosition (position).X;
      }
      else
      {
        throw new Exception ("Entity is not a terrain");
      }

      return _position;
    }

    public static float Y (int terrain, float x, float y, float z)
    {
      return Y(terrain, new Vector3(x,y,z));
    }

    public static float Y (int terrain, Vector3 position)
    {
      float _position = 0;

      entity entity = Entity.mdEntities [terrain];

      if (entity == null)
      {
        throw new Exception ("Entity index out of range");
      }
      if (entity.entityClass == BliXNA.entityClasses.Terrain)
      {
        terrain _terrain = (terrain)entity;

        _position = _terrain.getInterpolatedPosition (position).Y;
      }
      else
      {
        throw new Exception ("Entity is not a terrain");
      }

      return _position;
    }

    public static float Z (int terrain, float x, float y, float z)
    {
      return Z(terrain, new Vector3(x,y,z));
    }

    public static float Z (int terrain, Vector3 position)
    {
      float _position = 0;

      entity entity = Entity.mdEntities [terrain];

      if (entity == null)
      {
        throw new Exception ("Entity index out of range");
      }
      if (entity.entityClass == BliXNA.entityClasses.Terrain)
      {
        terrain _terrain = (terrain)entity;

        _position = _terrain.getInterpolatedPosition (position).Z;
      }
      else
      {
        throw new Exception ("Entity is not a terrain");
      }

      return _position;
    }

    public static Vector3 Position (int terrain, float x, float y, float z)
    {
      return Position (terrain, new Vector3 (x, y, z));
    }

    public static Vector3 Position (int terrain, Vector3 position)
    {
      Vector3 _position = Vector3.Zero;

      entity entity = Entity.mdEntities [terrain];

      if (entity == null)
      {
        throw new Exception ("Entity index out of range");
      }
      if (entity.entityClass == BliXNA.entityClasses.Terrain)
      {
        terrain _terrain = (terrain)entity;

        _position = _terrain.getInterpolatedPosition (position);
      }

      // For a non-terrain entity no exception is raised and Vector3.Zero is returned, unlike X, Y
      // and Z.
      return _position;
    }

    public static float Height (int terrain, int grid_x, int grid_z)
    {
      float _position = 0;

      entity entity = Entity.mdEntities [terrain];

      if (entity == null)
      {
        throw new Exception ("Entity index out of range");
      }
      if (entity.entityClass == BliXNA.entityClasses.Terrain)
      {
        terrain _terrain = (terrain)entity;

        // Grid coordinates go to gridHeight unchecked, and a non-terrain entity yields 0.
        _position = _terrain.gridHeight (grid_x, grid_z);
      }

      return _position;
    }

    public static void Modify (int terrain, int grid_x, int grid_z, float height)
    {
      // Modifies without realtime.
      Modify (terrain, grid_x, grid_z, height, false);
    }

    public static void Modify (int terrain, int grid_x, int grid_z, float height, bool realtime)
    {
      entity entity = Entity.mdEntities [terrain];

      if (entity == null)
      {
        throw new Exception ("Entity index out of range");
      }
      if (entity.entityClass == BliXNA.entityClasses.Terrain)
      {
        terrain _terrain = (terrain)entity;

        // realtime is forwarded to setHeight unchanged, and a non-terrain entity is silently
        // ignored.
        _terrain.setHeight (grid_x, grid_z, height, realtime);
      }
    }

    public static int Size (int terrain)
    {
      // Returns 0 rather than throwing when the slot is empty or not a terrain, so 0 can also mean
      // the lookup failed.
      int size = 0;
      entity entity = Entity.mdEntities [terrain];

      if (entity != null)
      {
        if (entity.entityClass == BliXNA.entityClasses.Terrain)
        {
          terrain _terrain = (terrain)entity;

          size = _terrain.gridSize;
        }
      }

      return size;
    }

    public static Vector2 Dimensions (int terrain)
    {

      // Follows the same rule as Size: a zero vector for a missing or non-terrain entity.
      Vector2 dimension = new Vector2 (0.0f, 0.0f);
      entity entity = Entity.mdEntities [terrain];

      if (entity != null )
      {
        if (entity.entityClass == BliXNA.entityClasses.Terrain)
        {
          terrain _terrain = (terrain)entity;
          dimension = _terrain.gridDimensions;
        }
      }

      return dimension;
    }
  }
}
