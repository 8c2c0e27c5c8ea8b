using Microsoft.Xna.Framework.Input;
using System;

namespace GarveNo
{
    /// <summary>
    /// BlixCommands dos mouse. Comandos podem ser colocados direto para ficar mais rápido
    /// </summary>
    public static class Mouse
    {
        /// <summary>
        /// Current and previous button states; Hit compares the two.
        /// </summary>
        static MouseState mouseState;
        static MouseState mouseStateCache;
        /// <summary>
        /// X and Y are screen pixels and Z holds the scroll wheel value; the cache copy holds the
        /// previous update's values, which the speed methods subtract.
        /// </summary>
        static Microsoft.Xna.Framework.Vector3 gvMousePosition;
        static Microsoft.Xna.Framework.Vector3 gvMousePositionCache;

        /// <summary>
        /// Set by Init so the first update seeds the cache instead of measuring speed from zero.
        /// </summary>
        static bool gbMouseStartFrame;
        /// <summary>
        /// Inicializa o mouse.
        /// </summary>
        internal static void Init()
        {
            ShowPointer();
            gbMouseStartFrame = true;

        }
        /// <summary>
        /// Meant to run once per update with the new state; every speed and Hit result spans the
        /// last two calls.
        /// </summary>
        internal static void updateMouse(MouseState state)
        {
            // Must copy before overwriting, or the cache would equal the current state and Hit
            // would never be true.
            mouseStateCache = mouseState;
            mouseState = state;

            // On the first update the cache takes the current values, so speeds read 0 instead of
            // the distance from the origin, e.g. 0 rather than 300 with the pointer at X 300.
            if (gbMouseStartFrame)
            {
                gbMouseStartFrame = false;
                gvMousePositionCache.X=mouseState.X;
                gvMousePositionCache.Y=mouseState.Y;
                gvMousePositionCache.Z=mouseState.ScrollWheelValue;
            }else
            {
                // Takes gvMousePosition rather than the previous state, so a MoveMouse since the
                // last update becomes the starting point.
                gvMousePositionCache = gvMousePosition;
            }
            gvMousePosition.X = mouseState.X;
            gvMousePosition.Y = mouseState.Y;
            gvMousePosition.Z = mouseState.ScrollWheelValue;
        }

        // Posição na tela, ou no jogo (desfeita a DrawMatrix) quando global
        static Microsoft.Xna.Framework.Vector2 globalPosition(bool global)
        {
            Microsoft.Xna.Framework.Vector2 position = new Microsoft.Xna.Framework.Vector2(gvMousePosition.X, gvMousePosition.Y);
            // The inverse DrawMatrix maps screen to game coordinates; if DrawMatrix scales by 2,
            // screen (200, 100) gives game (100, 50). The inverse is recomputed on every call.
            return global ? Microsoft.Xna.Framework.Vector2.Transform(position, Microsoft.Xna.Framework.Matrix.Invert(Graphics.DrawMatrix)) : position;
        }

        /// <summary>
        /// Esconde o cursor do mouse
        /// </summary>
        public static void HidePointer()
        {
            BliXNA.gmGame.IsMouseVisible = false;
        }
        /// <summary>
        /// Mostra o cursor do mouse
        /// </summary>
        public static void ShowPointer()
        {
            BliXNA.gmGame.IsMouseVisible = true;
        }
        /// <summary>
        /// Posição X do mouse na tela
        /// </summary>
        /// <returns>Valor</returns>
        public static int X()
        {
            return X(false);
        }
        /// <summary>
        /// Posição X do mouse na tela/mundo
        /// </summary>
        /// <param name="global">Indica se deseja o valor global</param>
        /// <returns>Valor</returns>
        public static int X(bool global)
        {
            // The cast truncates toward zero, so 12.7 gives 12.
            return (int)globalPosition(global).X;
        }
        /// <summary>
        /// Posição Y do mouse na tela
        /// </summary>
        /// <returns>Valor</returns>
        public static int Y()
        {
            return Y(false);
        }
        /// <summary>
        /// Posição Y do mouse na tela/mundo
        /// </summary>
        /// <param name="global">Indica se deseja o valor global</param>
        /// <returns>Valor</returns>
        public static int Y(bool global)
        {
            return (int)globalPosition(global).Y;
        }
        /// <summary>
        /// Scroll do mouse, para cima e para baixo
        /// </summary>
        /// <returns>Valor</returns>
        public static int Z()
        {
            // ScrollWheelValue is cumulative, so this is the running total; ZSpeed gives the
            // change per update.
            return (int)gvMousePosition.Z;
        }
        
      
        /// <summary>
        /// Velocidade da mudança de posição na coordenada X
        /// </summary>
        /// <returns>Valor</returns>
        public static int XSpeed()
        {
            // Pixels moved between the last two updates, with no time scaling; going from 100 to
            // 112 gives 12.
            return (int)(gvMousePosition.X - gvMousePositionCache.X);
        }
        /// <summary>
        /// Velocidade da mudança de posição na coordenada Y
        /// </summary>
        /// <returns>Valor</returns>
        public static int YSpeed()
        {
            return (int)(gvMousePosition.Y - gvMousePositionCache.Y);
        }
        /// <summary>
        /// Velocidade da mudança de posição na dimensão Z
        /// </summary>
        /// <returns>Valor</returns>
        public static int ZSpeed()
        {
            return (int)(gvMousePosition.Z - gvMousePositionCache.Z);
        }
        /// <summary>
        /// Coloca o cursor do mouse em uma posição da tela
        /// </summary>
        /// <param name="x">Posição X</param>
        /// <param name="y">Posição Y</param>
        public static void Move(int x, int y)
        {
            MoveMouse(x, y, false);
        }
        /// <summary>
        /// Coloca o cursor do mouse em uma posição do jogo ou da tela
        /// </summary>
        /// <param name="x">Posição X</param>
        /// <param name="y">Posição Y</param>
        /// <param name="global">Indica se é em jogo ou na tela</param>
        public static void MoveMouse(int x, int y, bool global)
        {
            Microsoft.Xna.Framework.Vector2 position = new Microsoft.Xna.Framework.Vector2(x, y);
            // Forward DrawMatrix, the reverse of the mapping in globalPosition.
            if (global) position = Microsoft.Xna.Framework.Vector2.Transform(position, Graphics.DrawMatrix); // game to screen
            Microsoft.Xna.Framework.Input.Mouse.SetPosition((int)position.X, (int)position.Y);
            gvMousePosition.X = (int)position.X; // the next frame's speed counts from here
            gvMousePosition.Y = (int)position.Y;
          


        }
        /// <summary>
        /// Retorna true ou false caso o botão esteja pressionado
        /// </summary>
        /// <param name="button">botão - 1 - esquerdo / 2 - direito / 3 - do meio</param>
        /// <returns>Valor booleano</returns>
        public static bool Down(int button)
        {
            return down(mouseState, button);
        }

        /// <summary>
        /// Buttons 1, 2 and 3 are left, right and middle; any other number returns false.
        /// </summary>
        static bool down(MouseState mouseState, int button)
        {
            bool down=false;
            
            switch (button)
            {
                case 1:
                    // ButtonState.Released is 0 and Pressed is 1, so the conversion is true only
                    // while pressed.
                    down = Convert.ToBoolean(mouseState.LeftButton);
                    break;
                case 2:
                    down = Convert.ToBoolean(mouseState.RightButton);
                    break;
                case 3:
                    down = Convert.ToBoolean(mouseState.MiddleButton);
                    break;

            }

            return down;

        }   
        /// <summary>
        /// Retorna true ou false caso o botão tenha sido precionado agora
        /// </summary>
        /// <param name="button">botão - 1 - esquerdo / 2 - direito / 3 - do meio</param>
        /// <returns>Valor booleano</returns>
        public static bool Hit(int button)
        {
            // True only on the first update a button is down after being up; holding it returns
            // false afterwards.
            return down(mouseState, button) && !down(mouseStateCache, button);

        }
    }
}
