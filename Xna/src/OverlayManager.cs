/*
 * Runs a stack of overlay screens as one game component, where the top overlay is flagged as on
 * top and lower overlays stay visible only while every overlay above them is a popup. Update walks
 * the whole stack from top to bottom. Draw renders only the visible run, bottom first, inside one
 * sprite batch. Overlays are pushed by hand, and Push sets their back-reference to the manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Xna
{
    public class OverlayManager : DrawableGameComponent
    {
        /// <summary>
        /// Enumerating a Stack yields the most recently pushed overlay first, which Update and Draw
        /// rely on to treat it as the top.
        /// </summary>
        Stack<Overlay> overlays;
        SpriteBatch spriteBatch;
        Input input;

        public SpriteBatch SpriteBatch
        {
            get { return this.spriteBatch; }
        }

        public Input Input
        {
            get { return this.input; }
        }
        
        
        /// <summary>
        /// An input controled filtered Overlay mananger.
        /// </summary>
        /// <param name="game"></param>
        public OverlayManager(Game game) : base(game)
        {
            overlays = new Stack<Overlay>();
            input = new Input();
        }

        /// <summary>
        /// Override call base first.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(base.GraphicsDevice);

            // Only overlays already pushed at this point are loaded here; Push does not call
            // LoadContent.
            foreach (Overlay overlay in overlays)
            {
                overlay.LoadContent();
            }
        }

        protected override void UnloadContent()
        {
            foreach (Overlay overlay in overlays)
            {
                overlay.UnloadContent();
            }
        }

        public override void Update(GameTime gameTime)
        {
            float gameSeconds = (float)gameTime.ElapsedGameTime.TotalSeconds;

            bool isVisible = true;
            bool onTop = true;
            // Example, top to bottom: popup A, non-popup B, then C. A is visible and on top, B is
            // visible only, and C is neither; hidden overlays are still updated.
            foreach (Overlay overlay in overlays)
            {
                overlay.Update(gameSeconds, isVisible, onTop);
                onTop = false;
                if (!overlay.Popup)
                    isVisible = false;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            float gameSeconds = (float)gameTime.ElapsedGameTime.TotalSeconds;

            Stack<Overlay> visible = new Stack<Overlay>();

            SpriteBatch.Begin();
            // Collects overlays from the top down to and including the first non-popup; pushing
            // them into a new stack reverses their order.
            foreach (Overlay overlay in overlays)
            {
                visible.Push(overlay);
                if (!overlay.Popup)
                    break;
            }
            // The lowest visible layer is drawn first, so each layer above is drawn over it.
            foreach (Overlay overlay in visible)
            {
                overlay.Draw(gameSeconds, overlay == overlays.Peek());
            }
            SpriteBatch.End();
        }

        /// <summary>
        /// Each Overlay must be added manually.
        /// </summary>
        public void Push(Overlay overlay)
        {
            // A duplicate push is ignored, so an overlay already lower in the stack is not brought
            // to the top.
            if (!overlays.Contains(overlay))
            {
                overlay.OverlayManager = this;
                overlays.Push(overlay);
            }
        }
        public void Pop()
        {
            // Stack.Pop throws InvalidOperationException when no overlay is left.
            overlays.Pop();
        }
        public void Pop(Overlay overlay)
        {
            bool found = false;

            // Removes overlays from the top down to and including the given one: with A, B, C from
            // the top, Pop(B) leaves only C, and an overlay not in the stack empties it.
            while (!found && overlays.Count > 0)
            {
                if (overlay == overlays.Peek())
                    found = true;
                overlays.Pop();
            }
        }
    }

    public abstract class Overlay
    {
        OverlayManager overlayManager;

        /// <summary>
        /// When true, the overlays beneath this one remain visible and are drawn.
        /// </summary>
        public bool Popup { get; set; }
        public OverlayManager OverlayManager
        {
            get { return this.overlayManager; }
            internal set { this.overlayManager = value; }
        }

        public Overlay() { }

        public virtual void Initialize() { }
        public virtual void LoadContent() { }
        public virtual void UnloadContent() { }
        public virtual void Update(float gameSeconds, bool visible, bool onTop) { }
        public virtual void Draw(float gameSeconds, bool onTop) { }
    }
}
