/*
 * Provides the integer-handle entity API over entity objects kept in mdEntities. Handles come from
 * assignEntityID, which reuses handles that Free pushed onto freeEntities before minting new ones.
 * Handle 0 stands for "no parent" throughout. Most setters and getters look the handle up and
 * forward to the entity object. Several of them throw and catch a fixed message that makes the
 * game exit. Angles are taken in degrees and converted to radians, and when
 * BliXNA.gbLefthandedCoords is set, Z is negated both on input and on output. Copy, Free, Animate
 * and a recursive Type walk an entity's children.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using GarveNo;

namespace GarveNo
{
    public class Entity
    {
        // Create an entity
        static public int Create()
        {
            // Forwards to CreatePivot with parent 0, so the new pivot has no parent.
            return CreatePivot(0);
        }

        static public int Create(int parent)
        {
            return CreatePivot(parent);
        }

        // Pivot is obsolete. Use create instead.
        static public int CreatePivot()
        {
            return CreatePivot(0);
        }
        static public int CreatePivot(int parent)
        {
            // A pivot starts at the origin with no rotation and unit scale.
            entity ent = new entity(Vector3.Zero, Vector3.Zero, new Vector3(1f, 1f, 1f), BliXNA.entityClasses.Pivot);
            assignEntityID(ent, parent);
            
            return ent.index;
        }
        static public entity GetEntity(int entity)
        {
            // Returns the entity object itself, so callers can reach members that the handle API
            // does not expose.
            return mdEntities[entity];
        }
        // Copy an entity
        static public int Copy (int entity)
        {
            // Parent 0 leaves the copied root without a parent.
            return Copy(entity, 0);
        }
        static public int Copy (int entity, int parent)
        {
            // Stays 0 when the source root is a camera, light or terrain, because copyHierarchy
            // then adds nothing to the map.
            int retVal = 0;
            entity sourceEntity = mdEntities[entity];
            if (sourceEntity != null)
            {
                // This dictionary associates the src and dest entities' hierarchies
                Dictionary<int, int> hierarchy = new Dictionary<int, int>();

                // Copy from the bottom up
                copyHierarchy(sourceEntity, ref hierarchy);

                foreach (KeyValuePair<int, int> kvp in hierarchy)
                {
                    if (kvp.Key == entity)
                    {
                        // The root copy is parented with global false, so its local transform is
                        // kept under the new parent.
                        Parent(kvp.Value, parent, false);
                        retVal = kvp.Value;
                    }
                    else
                    {
                        entity src = mdEntities[kvp.Key];
                        entity dest = mdEntities[kvp.Value];

                        // Each copied child is attached to the copy of its source parent, found in
                        // the map. This works because a parent's copy is added to the map before
                        // its children's copies.
                        int parentEntityId = hierarchy[src.parent.index];
                        Parent(dest.index, parentEntityId, false);
                    }
                }
            }
            return retVal;
        }
        static private void copyHierarchy(entity pEntity, ref Dictionary<int, int> hierarchy)
        {
            entity newEntity = null;

            switch (pEntity.entityClass)
            {
                case BliXNA.entityClasses.Pivot:
                    // A pivot is copied with the entity copy constructor; a mesh copy also
                    // receives the source mesh.
                    newEntity = new entity(pEntity);
                    break;
                case BliXNA.entityClasses.Mesh:
                    newEntity = new entity(pEntity, pEntity.mesh);
                    break;
                case BliXNA.entityClasses.Sprite:
                    sprite spr = (sprite)pEntity;
                    // A sprite is copied through the sprite constructor, which takes the game, the
                    // graphics manager, the source sprite and the source entity.
                    sprite new_sprite = new sprite(BliXNA.gmGame, Graphics.gmGraphics, spr, pEntity);
                    newEntity = new_sprite;
                    break;
                default: // a camera, light or terrain is not copied
                    // Returning here also skips the whole subtree below this entity, so its
                    // children are never copied.
                    return;
            }

            // Every copy is registered without a parent; Copy links the parents afterwards using
            // the map.
            assignEntityID(newEntity, 0);

            // Records source handle → copy handle so that Copy can rebuild the same parent links
            // among the copies.
            hierarchy.Add(pEntity.index, newEntity.index);

            foreach (entity child in pEntity.children)
            {
                copyHierarchy(child, ref hierarchy);
            }
        }
        static public void Turn(int entity, float pitch, float yaw, float roll, bool global)
        {
            Turn(entity, new Vector3(pitch, yaw, roll), global);
        }
        static public void Turn(int entity, float pitch, float yaw, float roll)
        {
            Turn(entity, new Vector3(pitch, yaw, roll), false);
        }
        static public void Turn(int entity, Vector3 turn)
        {
            Turn(entity, turn, false);
        }
        static public void Turn(int entity, Vector3 turn, bool global)
        {
            entity ent = mdEntities[entity];
            try
            {
                // A null stored under the handle leads to the exception below, and the catch turns
                // it into a game exit.
                if (ent == null)
                    throw new Exception("Entity index out of range");

                // A zero turn returns early, skipping the conversion and the entity call.
                if (turn != Vector3.Zero)
                {
                    // Each component is converted from degrees to radians; for example, 90 becomes
                    // about 1.571.
                    turn.X = MathHelper.ToRadians(turn.X);
                    turn.Y = MathHelper.ToRadians(turn.Y);
                    turn.Z = MathHelper.ToRadians(turn.Z);

                    // An entity without a parent always takes the local path in entity.Turn.
                    if (ent.parent == null)
                        global = false;

                    ent.Turn(turn, global);
                }
            }
            catch (Exception e)
            {
                // Only this one message causes an exit; any other exception raised inside the try
                // is swallowed without a trace.
                if (e.Message == "Entity index out of range")
                {
                    BliXNA.gmGame.Exit();
                }
            }
        }
        static public void Translate(int entity, float x, float y, float z, bool global)
        {
            Translate(entity, new Vector3(x, y, z), global);
        }
        static public void Translate(int entity, float x, float y, float z)
        {
            Translate(entity, new Vector3(x, y, z), false);
        }
        static public void Translate(int entity, Vector3 move)
        {
            Translate(entity, move, false);
        }
        static public void Translate(int entity, Vector3 move, bool global)
        {
            entity ent = mdEntities[entity];
            try
            {
                if (ent == null)
                    throw new Exception("Entity index out of range");

                if (ent.parent == null)
                    global = false;

                // Negates Z so that callers can work in left-handed coordinates; for example, (1,
                // 2, 3) is applied as (1, 2, -3).
                if (BliXNA.gbLefthandedCoords == true)
                {
                    move.Z = -move.Z;
                }

                ent.Translate(move, global);
            }
            catch (Exception e)
            {
                if (e.Message == "Entity index out of range")
                {
                    BliXNA.gmGame.Exit();
                }
            }
        }
        static public void Move(int entity, float x, float y, float z)
        {
            Move(entity, new Vector3(x, y, z));
        }
        static public void Move(int entity, Vector3 move)
        {
            entity ent = mdEntities[entity];
            try
            {
                if (ent == null)
                    throw new Exception("Entity index out of range");

                // Move applies the same left-handed Z flip as Translate but has no global flag.
                if (BliXNA.gbLefthandedCoords)
                {
                    move.Z = -move.Z;
                }
                ent.Move(move);
            }
            catch (Exception e)
            {
                if (e.Message == "Entity index out of range")
                {
                    BliXNA.gmGame.Exit();
                }
            }
        }

        static public void Position(int entity, float x, float y, float z)
        {
            Position(entity, new Vector3(x, y, z));
        }
        static public void Position(int entity, float x, float y, float z, bool global)
        {
            Position(entity, new Vector3(x, y, z), global);
        }
        static public void Position(int entity, Vector3 position)
        {
            Position(entity, position, false);
        }
        static public void Position(int entity, Vector3 position, bool global)
        {
            entity ent = mdEntities[entity];
            // Unlike Translate, this method has no null check, so a null entry fails at the first
            // member access.
            if (ent.parent == null)
                global = false;

            if (BliXNA.gbLefthandedCoords == true)
            {
                // The flip applies to the absolute position as well, so Position(e, 0, 0, 5)
                // stores Z as -5 in left-handed mode.
                position.Z = -position.Z;
            }
            ent.SetPosition(position, global);
        }
        static public void Rotate(int entity, float pitch, float yaw, float roll)
        {
            Rotate(entity, new Vector3(pitch, yaw, roll), false);
        }
        static public void Rotate(int entity, float pitch, float yaw, float roll, bool global)
        {
            Rotate(entity, new Vector3(pitch, yaw, roll), global);
        }
        static public void Rotate(int entity, Vector3 rotation)
        {
            Rotate(entity, rotation, false);
        }

        static public void Rotate(int entity, Vector3 rotation, bool global)
        {
            entity ent = mdEntities[entity];
            if (ent.parent == null)
                global = false;

            // Rotate sets an absolute rotation, while Turn adds to the current one. Both convert
            // degrees to radians first, but Rotate also converts and applies a zero vector.
            rotation.X = MathHelper.ToRadians(rotation.X);
            rotation.Y = MathHelper.ToRadians(rotation.Y);
            rotation.Z = MathHelper.ToRadians(rotation.Z);

            ent.SetRotation(rotation, global);
        }

        static public void Scale(int entity, float x, float y, float z, bool global)
        {
            Scale(entity, new Vector3(x, y, z), global);
        }
        static public void Scale(int entity, float x, float y, float z)
        {
            Scale(entity, new Vector3(x, y, z), false);
        }
        static public void Scale(int entity, Vector3 scale)
        {
            Scale(entity, scale, false);
        }
        static public void Scale(int entity, float scale)
        {
            // The single-value overloads scale uniformly; for example, 2 becomes (2, 2, 2).
            Scale(entity, new Vector3(scale, scale, scale), false);
        }
        static public void Scale(int entity, float scale, bool global)
        {
            Scale(entity, new Vector3(scale, scale, scale), global);
        }
        static public void Scale(int entity, Vector3 scale, bool global)
        {
            entity ent = mdEntities[entity];
            try
            {
                if (ent == null)
                    throw new Exception("Entity index out of range");

                // Captured before SetScale so that a change can be detected afterwards; only the Y
                // axis is compared.
                float oldScaleY = ent.Scale.Y;

                ent.SetScale(scale, global);

                // If we've applied a different Y-scale 
                // to a terrain, we need to recalculate the normals
                if (ent.entityClass == BliXNA.entityClasses.Terrain)
                {
                    if (oldScaleY != ent.Scale.Y)
                    {
                        terrain terrain = (terrain)ent;
                        // Clearing the flag marks the terrain normals as stale after a
                        // height-scale change.
                        terrain.normalsCalculated = false;
                    }
                }
            }
            catch (Exception e)
            {
                if (e.Message == "Entity index out of range")
                {
                    BliXNA.gmGame.Exit();
                }
            }
        }
        static public Vector3 Position(int entity)
        {
            return Position(entity, false);
        }
        static public Vector3 Position(int entity, bool global)
        {
            entity ent = mdEntities[entity];
            Vector3 position = Vector3.Zero;
            try
            {
                if (ent == null)
                    throw new Exception("Entity index out of range");

                if (global==true)
                {
                    position = ent.PositionGlobal;
                }
                else
                {
                    // Reads the local position; a global read is used only when requested.
                    position= ent.Position;
                }
                if (BliXNA.gbLefthandedCoords == true)
                {
                    // Flips Z back on the way out, so a value written in left-handed mode reads
                    // back unchanged; for example, 5 is stored as -5 and read as 5.
                    position.Z = -position.Z;
                }
            }
            catch (Exception e)
            {
                if (e.Message == "Entity index out of range")
                {
                    BliXNA.gmGame.Exit();
                }
            }
            // Returns Vector3.Zero when the handle held null and the catch ran.
            return position;
        }
        static public float X(int index)
        {
            return X(index, false);
        }
        static public float X(int entity, bool global)
        {
            if (global == true)
            {
                // Global X and Y come from the translation of the entity matrix, and neither is
                // flipped for left-handed mode.
                return mdEntities[entity].Matrix.Translation.X;
            }
            return mdEntities[entity].Position.X;
        }
        static public float Y(int entity)
        {
            return Y(entity, false);
        }
        static public float Y(int entity, bool global)
        {
            if (global == true)
            {
                return mdEntities[entity].Matrix.Translation.Y;
            }
            return mdEntities[entity].Position.Y;
        }
        static public float Z(int index)
        {
            return Z(index, false);
        }
        static public float Z(int entity, bool global)
        {
            float returnVal = 0f;
            if (global == true)
            {
                returnVal = mdEntities[entity].PositionGlobal.Z;
            }
            else
            {
                returnVal = mdEntities[entity].Position.Z;
            }
            
            // Only Z is negated for left-handed mode, matching how Position and Translate write
            // it.
            if (BliXNA.gbLefthandedCoords == true)
            {
                returnVal = -returnVal;
            }
            return returnVal;
        }
        static public float Pitch(int index)
        {
            return Pitch(index, false);
        }
        static public float Pitch(int entity, bool global)
        {
            entity ent = mdEntities[entity];
            if (global == true)
            {
                // Pitch, Yaw and Roll each take one component (X, Y or Z) of
                // BliXNA.QuaternionToEuler, applied to either the global or the local rotation.
                return BliXNA.QuaternionToEuler(ent.RotationGlobal).X ;
            }
            return BliXNA.QuaternionToEuler(ent.Rotation).X ;
        }
        static public float Yaw (int entity)
        {
            return Yaw(entity, false);
        }
        static public float Yaw (int entity, bool global)
        {
            entity ent = mdEntities[entity];
            if (global == true)
            {
                return BliXNA.QuaternionToEuler(ent.RotationGlobal).Y ;
            }
            return BliXNA.QuaternionToEuler(ent.Rotation).Y ;
        }
        static public float Roll(int entity)
        {
            return Roll(entity, false);
        }
        static public float Roll(int entity, bool global)
        {
            entity ent = mdEntities[entity];
            if (global == true)
            {
                return BliXNA.QuaternionToEuler(ent.RotationGlobal).Z ;
            }
            return BliXNA.QuaternionToEuler(ent.Rotation).Z ;
        }
        static public void Point(int entity, int target)
        {
            Point(entity, target, 0f);
        }
        static public void Point(int entity, int target, float roll)
        {
            entity ent1 = mdEntities[entity];
            entity ent2 = mdEntities[target];

            // The vector runs from the target to the entity, and the yaw from it is negated before
            // SetRotation.
            Vector3 vect = ent1.PositionGlobal - ent2.PositionGlobal;
            float pitch = MathHelper.ToRadians(BliXNA.VectorPitch( vect ));
            float yaw = MathHelper.ToRadians(BliXNA.VectorYaw( vect ));

            roll = MathHelper.ToRadians(roll);

            float fLowerLimit = 0.001f;
            // If both angles are within 0.001 rad of zero, nothing is applied, including the roll.
            // For example, pitch 0.0005 and yaw 0 leave the rotation as it was.
            if ((Math.Abs(pitch) > fLowerLimit) || (Math.Abs(yaw) > fLowerLimit))
            {
                // The rotation is set in global space.
                ent1.SetRotation ( new Vector3(pitch, -yaw, roll), true );
            }
        }
        static public void Free(int index)
        {
            entity ent = mdEntities[index];
            // Iterates over a snapshot because freeing a child removes it from this children list
            // during the loop. Children are freed before their parent.
            foreach (entity child in ent.children.ToArray())
                Free(child.index);
            if (ent.parent != null)
                ent.parent.children.Remove(ent);
            // Unlinks the entity from every shared list it may be in: the draw list, its collision
            // type, the active camera and the light list.
            if (ent.drawListNode != null)
                Graphics.drawListRemove(ent);
            if (ent.collisionType != 0)
                Collision.getCollisionType(ent.collisionType).entities.Remove(ent);
            if (ent == BliXNA.activeCamera)
                BliXNA.activeCamera = null;
            Light.maLightList.Remove(ent as light);
            // Pushes the handle before removing it from the table, so the next assignEntityID
            // reuses this handle first.
            freeEntities.Push (index);
            mdEntities.Remove (index);
        }
        static public string Name(int entity)
        {
            entity ent = mdEntities[entity];
            string sreturn = "";
            try
            {
                if (ent == null)
                    throw new Exception("Entity index out of range");

                sreturn = ent.name;
            }
            catch (Exception e)
            {
                if (e.Message == "Entity index out of range")
                {
                    BliXNA.gmGame.Exit();
                }
            }
            return sreturn;
        }
        static public void Name(int entity, string name)
        {
            entity ent = mdEntities[entity];
            try
            {
                if (ent == null)
                    throw new Exception("Entity index out of range");

                ent.name = name;
            }
            catch (Exception e)
            {
                if (e.Message == "Entity index out of range")
                {
                    BliXNA.gmGame.Exit();
                }
            }
        }
        static public string Class(int entity)
        {
            entity ent = mdEntities[entity];
            string sreturn = "";
            try
            {
                if (ent == null)
                    throw new Exception("Entity index out of range");

                // Returns the enum name of the class, such as "Mesh" or "Camera".
                BliXNA.entityClasses c = mdEntities[entity].entityClass;

                sreturn = c.ToString();
            }
            catch (Exception e)
            {
                if (e.Message == "Entity index out of range")
                {
                    BliXNA.gmGame.Exit();
                }
            }
            return sreturn;
        }
        
        static public int CountChildren(int entity)
        {
            entity ent = mdEntities[entity];
            int iReturn = 0;
            try
            {
                if (ent == null)
                    throw new Exception("Entity index out of range");

                // Counts direct children only, not deeper descendants.
                iReturn = mdEntities[entity].children.Count;
            }
            catch (Exception e)
            {
                if (e.Message == "Entity index out of range")
                {
                    BliXNA.gmGame.Exit();
                }
            }
            return iReturn;
        }
        static public int GetChild(int entity, int index)
        {
            entity ent = mdEntities[entity];
            // The index is zero-based, in the order in which children were attached with AddLast.
            entity[] childArray = ent.children.ToArray();
            return childArray[index].index;
        }
        static public int GetParent (int entity)
        {
            entity ent = mdEntities[entity];
            if (ent.parent == null)
                return 0;

            return ent.parent.index;
        }
        static public void Color(int entity, float red, float green, float blue)
        {
            Color(entity, new Color(red / 255f, green / 255f, blue / 255f));
        }

        static public void Color(int entity, Color color)
        {
            entity ent = mdEntities[entity];

            if (ent != null)
            {
                ent.Color = color;
            }
        }

        static public void Shininess(int entity, float shininess)
        {
            entity ent = mdEntities[entity];

            // Shininess is clamped to 0–1, then drives both the specular power and a grey specular
            // colour. For example, 0.5 gives power 5 and colour (0.5, 0.5, 0.5), and 2 is clamped
            // to 1, giving power 10 and white.
            shininess = MathHelper.Clamp(shininess, 0f, 1f);

            if (ent != null)
            {
                ent.SpecularPower = shininess*10f;
                ent.SpecularColor = new Color(shininess, shininess, shininess);
            }
        }
        static public void Specular(int entity, float specular)
        {
            entity ent = mdEntities[entity];
            specular = MathHelper.Clamp(specular, 0f, 1f);
            // Maps the clamped 0–1 value onto a power of 0–10; the specular colour is left as it
            // was.
            specular = specular * 10f;
            if (ent != null)
            {
                ent.SpecularPower = specular;
            }
        }


        static public void SpecularColor(int entity, float red, float green, float blue)
        {
            SpecularColor(entity, new Color(red / 255f, green / 255f, blue / 255f));
        }
        static public void SpecularColor(int entity, Color specularColor)
        {
            entity ent = mdEntities[entity];

            if (ent != null)
            {
                ent.SpecularColor = specularColor;
            }
        }

        static public void Alpha(int entity, float alpha)
        {
            entity ent = mdEntities[entity];

            if (ent != null)
            {
                ent.Alpha = alpha;
            }
        }
        static public void FX(int entity, byte fx)
        {
            entity ent = mdEntities[entity];
            // Stores the byte as given, with no null check; the meaning of the bits is left to the
            // entity.
            ent.FXFlags = fx;
        }
        static public void Hide(int entity)
        {
            entity ent = mdEntities[entity];
            if (ent != null)
            {
                // Acting only on an actual state change means a repeated Hide never removes the
                // entity from the draw list twice, and a repeated Show never adds it twice.
                if (ent.visible == true)
                {
                    ent.visible = false;

                    // Non-renderable entities only have the flag changed, because they were never
                    // added to the draw list.
                    if (ent.renderable)
                    {
                        Graphics.drawListRemove( ent );
                    }
                }
            }
        }
        static public void Show(int entity)
        {
            entity ent = mdEntities[entity];
            if (ent != null)
            {
                if (ent.visible == false)
                {
                    ent.visible = true;
                    if (ent.renderable)
                    {
                        // Re-added with the stored DrawOrder, so an Order call made while the
                        // entity was hidden takes effect here.
                        Graphics.drawListAdd(ent, ent.DrawOrder );
                    }
                }
            }
        }
        static public int Count()
        {
            // Counts live entries only; freed handles waiting on the stack are not included.
            return Entity.mdEntities.Count;
        }

        static public void Texture(int entity, int texture)
        {
            Texture(entity, texture, 0, 0);
        }
        static public void Texture(int entity, int texture, int frame)
        {
            Texture(entity, texture, frame, 0);
        }
        static public void Texture(int entity, int texture, int frame, int index)
        {
            // A texture handle that is out of range yields null, and that null is passed to the
            // mesh or terrain as given.
            texture tex = getTextureFromIndex(texture);
            entity ent = mdEntities[entity];
             switch(ent.entityClass)
            {
                case BliXNA.entityClasses.Mesh:
                    mesh m = ent.mesh;
                    if (m != null)
                    {
                        m.textureMesh(tex);
                    }
                    break;

                    case BliXNA.entityClasses.Terrain:
                    terrain t = (terrain)ent;
                    if(t!=null)
                    {
                        t.setTexture(tex);
                    }
                    break;
                default:
                    // Any class other than Mesh or Terrain throws.
                    throw new Exception ("Entity is not a mesh");
            }
        }
        static private texture getTextureFromIndex(int index)
        {
            texture returnVal = null;
            // Texture handles are one-based. Handle 1 maps to list entry 0, and handle 0 or a
            // handle above Count yields null.
            if (index > 0 && index <= GarveNo.Texture.maTextureList.Count)
            {
                returnVal = (texture)GarveNo.Texture.maTextureList[index-1];
            }
            return returnVal;
        }
        static public void Parent(int entity, int parent)
        {
            // The public two-argument form uses global true, while Copy passes false.
            Parent(entity, parent, true);
        }
        static public void Parent(int entity, int parent, bool global)
        {
            entity ent1 = mdEntities[entity];

            // Are we removing the parent
            if (parent == 0)
            {
                // Passing 0 detaches the entity; an entity that already has no parent is left
                // alone.
                if (ent1.parent != null)
                    ent1.ParentRemove(global);
            }
            else
            {
                bool setParent = false;
                entity ent2 = mdEntities[parent];

                // Are we applying a new parent?
                if (ent1.parent == null)
                    setParent = true;
                else
                {
                    // Are we applying to the same parent?
                    if (ent2.index != ent1.parent.index)
                    {
                        setParent = true;

                        ent1.ParentRemove(global);
                    }
                }
                if (setParent == true)
                    ent1.ParentSet(ent2, global);
            }
        }
        static public void Order(int entity, int order)
        {
            entity ent = mdEntities[entity];
            if (ent != null)
            {
                if (ent.renderable == true)
                {
                    int l_draworder = ent.DrawOrder;
                    
                    bool changeOrder = true;
                        
                    // The draw list position changes only when the order moves between negative,
                    // zero and positive. For example, 3→5 or -2→-7 keep the current slot, while
                    // 3→-1 or 0→4 re-insert the entity.
                    if ( (order == l_draworder) || ( (order < 0) && (l_draworder < 0) ) ||  ( (order > 0) && (l_draworder > 0) ))
                    {
                        changeOrder = false;
                    }
                    
                    // Only visible entities are in the draw list; a hidden one just records the
                    // new order for Show to use.
                    if (changeOrder && ent.visible)
                    {
                        Graphics.drawListRemove(ent);
                        Graphics.drawListAdd(ent, order);
                    }
                    
                    // The new order is always stored, even when no re-insertion happens.
                    ent.DrawOrder= order;
                }
            }
        }
        static public float Distance(int src_entity, int dest_entity)
        {
            entity src_ent = mdEntities[src_entity];
            entity dest_ent = mdEntities[dest_entity];

            float distance = 0f;

            if (src_ent != null && dest_ent != null)
            {
                // Measures between global positions, so parenting is taken into account; returns 0
                // if either entry is null.
                distance = Vector3.Distance(src_ent.PositionGlobal, dest_ent.PositionGlobal);
            }

            return distance;
        }
        static public void Animate(int entity)
        {
            // The defaults are mode 1, speed 1, sequence 0 and transition 0.
            Animate( entity, 1, 1f, 0, 0f );
        }
        static public void Animate(int entity, int mode)
        {
            Animate( entity, mode, 1f, 0, 0f );
        }
        static public void Animate(int entity, int mode, float speed)
        {
            Animate(entity, mode, speed, 0, 0f);
        }
        static public void Animate(int entity, int mode, float speed, int sequence)
        {
            Animate(entity, mode, speed, sequence, 0f);
        }
        static public void Animate(int entity, int mode, float speed, int sequence, float transition)
        {
            entity ent = mdEntities[entity];
            animateRecursively(ent, mode, speed, sequence, transition);
        }
        static private void animateRecursively(entity entity, int mode, float speed, int sequence, float transition)
        {
            // Applies the same settings to the entity and then to every descendant, depth first.
            entity.animate(mode, speed, sequence, transition);
            foreach(entity child in entity.children)
            {
                animateRecursively(child, mode, speed, sequence, transition);
            }
        }
        static public void AutoFade(int entity, float near, float far)
        {
            entity ent = mdEntities[entity];
            ent.SetAutoFade( near, far );
        }
        static public void AutoFade(int entity, bool enable)
        {
            entity ent = mdEntities[entity];
            ent.AutoFadeEnabled = enable;
        }
        static public void Radius(int entity, float x_radius)
        {
            // One radius is used on all three axes.
            Radius( entity, x_radius, x_radius, x_radius );
        }
        static public void Radius( int entity, float x_radius, float y_radius)
        {
            // With two radii, Z reuses the X radius; for example, Radius(e, 2, 5) gives (2, 5, 2).
            Radius( entity, x_radius, y_radius, x_radius );
        }
        static public void Radius( int entity, float x_radius, float y_radius, float z_radius)
        {
            entity ent = mdEntities[entity];
            if (ent != null)
            {
                ent.CollisionRadius = new Vector3( x_radius, y_radius, z_radius );
            }
        }
        static public void Type(int entity, int collision_type)
        {
            Type( entity, collision_type, false );
        }
        static public void Type(int entity, int piCollision_type, bool recursive)
        {
            entity ent = mdEntities[entity];

            // Removes the entity from its old type's list before moving it, so it is never listed
            // under two types.
            if (ent.collisionType != 0)
                Collision.getCollisionType(ent.collisionType).entities.Remove(ent);
            ent.collisionType = piCollision_type;
           
                // The entity is added to the new type's list even when the new type is 0.
                Collision.getCollisionType(piCollision_type).entities.Add(ent);
            // The recursive form applies the type to every descendant.
            if (recursive)
                foreach (entity child in ent.children)
                    Type(child.index, piCollision_type, true);
 
        }
        static public int Type(int entity)
        {
            int returnVal = 0;
            entity ent = mdEntities[entity];
            
            if (ent != null)
            {
                // Returns 0 when the handle held null.
                returnVal = ent.collisionType;
            }
            
            return returnVal;
        }
        static public void Reset(int entity)
        {
            entity ent = mdEntities[entity];
            if (ent != null)
            {
                // Clears the collisions recorded on the entity.
                ent.clearCollisions();
            }
        }
        /// <summary>
        /// Maps handle → entity object. Keys are positive, and 0 is never assigned, so it can mean
        /// "no parent".
        /// </summary>
        static internal Dictionary<int, entity> mdEntities = new Dictionary<int, entity>();
        /// <summary>
        /// Holds handles released by Free, popped last in, first out.
        /// </summary>
        static internal Stack freeEntities = new Stack();

        static internal void assignEntityID(entity entity, int parent)
        {
            int returnVal;
            // Freed handles are reused before new ones are minted. Every freed handle is pushed
            // here and popped before any new one is made, so when the stack is empty the live
            // handles are 1 through Count, and Count+1 is unused. For example, with handles 1, 2
            // and 3 live, freeing 2 means the next entity gets 2 and the one after gets 4.
            if (Entity.freeEntities.Count>0)
            {
                returnVal = (int)freeEntities.Pop();
                mdEntities.Add (returnVal, entity);
            }
            else
            {
                returnVal = mdEntities.Count+1;
                mdEntities.Add (returnVal, entity);
            }
            entity.index = returnVal;

            // Renderable entities enter the draw list at registration with their current
            // DrawOrder.
            if (entity.renderable)
            {
                Graphics.drawListAdd(entity, entity.DrawOrder);
            }

            if (parent != 0)
            {
                entity parentEntity = mdEntities[parent];

                // Links both directions directly rather than through ParentSet, so no local or
                // global transform adjustment is applied here.
                parentEntity.children.AddLast (entity);

                entity.parent = parentEntity;
            }
        }
    }
}
