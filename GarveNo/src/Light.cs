using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GarveNo
{
    /// <summary>
    /// Entity subclass tagged as BliXNA.entityClasses.Light. Light.Color checks that tag before
    /// casting.
    /// </summary>
    internal class light : entity
    {
        public light(int type):base(Vector3.Zero,Vector3.Zero,new Vector3(1,1,1),BliXNA.entityClasses.Light)
        {
            lightCreate(type);
        }

        private void lightCreate(int type)
        {
            this.diffuseColor = Color.White;
        }
        public Color DiffuseColor
        {
            get
            {
                return this.diffuseColor;
            }
            set
            {
                this.diffuseColor = value;
            }
        }

        public Vector3 Direction
        {
            get
            {
                // TransformNormal ignores the translation part of the matrix. The result is
                // normalised because entity scale changes its length; scale 2 gives length 2.
                Vector3 direction = Vector3.TransformNormal(Vector3.Forward, this.Matrix);
                return Vector3.Normalize(direction);
            }
        }

        //*************** private *******************
        private Color diffuseColor;
    }

    public class Light
    {

        //*************** internal *******************
        internal static Vector3 gvAmbientLightColor = new Vector3(0.5f, 0.5f, 0.5f);
        /// <summary>
        /// Lights in creation order. setupLights copies only the first maxLight of them into the
        /// arrays below.
        /// </summary>
        internal static LinkedList<light> maLightList = new LinkedList<light>();

        //*************** public *******************

        public static void Ambient(float red, float green, float blue)
        {
            // Components are 0-255 and are scaled to 0-1, e.g. 128 becomes about 0.502.
            Color color = new Color(red / 255f, green / 255f, blue / 255f);
            Ambient(color);
        }
        public static void Ambient(Color color)
        {
            // Color stores bytes, so the ambient color is rounded to steps of 1/255.
            gvAmbientLightColor = color.ToVector3();
        }
        public static int Create()
        {
            return Create(1, 0);
        }
        public static int Create(int type)
        {
            return Create(type, 0);
        }
        public static int Create(int type, int parent)
        {
            light newLight = new light(type);
            entity lightEntity = newLight;
            Entity.assignEntityID(lightEntity, parent);
            maLightList.AddLast(newLight);
            // This entity index is the handle that Light.Color expects.
            return lightEntity.index;
        }
        public static void Color(int light, float red, float green, float blue)
        {
            Color color = new Color(red / 255f, green / 255f, blue / 255f);
            Color(light, color);
        }
        public static void Color(int light, Color color)
        {
            entity ent = Entity.mdEntities[light];
            // Only entities created as lights are recoloured. Any other entity index is ignored.
            if (ent.entityClass == BliXNA.entityClasses.Light)
            {
                light lightEntity = (light)ent;
                if (lightEntity != null)
                {
                    lightEntity.DiffuseColor = color;
                }
            }
        }
        //*************** private *******************
        private const int maxLight = 8;
        private static int miLightCount = 0;

        private static Vector3[] maLightPosition = new Vector3[maxLight];
        private static Vector3[] maLightDirection = new Vector3[maxLight];
        private static Vector3[] maLightColor = new Vector3[maxLight];
        private static Vector3[] maLightSpecularColor = new Vector3[maxLight];

        internal static void setupLights()
        {
            int lightCount = 0;
            entity lightEntity;

            foreach (light item in maLightList)
            {
                if (lightCount < maxLight)
                {
                    lightEntity = item;
                    maLightPosition[lightCount] = lightEntity.PositionGlobal;
                    maLightDirection[lightCount] = item.Direction;
                    maLightColor[lightCount] = item.DiffuseColor.ToVector3();
                    // The specular color is set to the diffuse color.
                    maLightSpecularColor[lightCount] = item.DiffuseColor.ToVector3();
                }
                lightCount = lightCount + 1;
            }
            // miLightCount is the total number of lights and can exceed maxLight. Only the first
            // maxLight slots of the arrays are filled.
            miLightCount = lightCount;
        }
    }
}
