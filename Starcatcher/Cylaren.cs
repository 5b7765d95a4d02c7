/*
 * Static helpers that keep a shared reference to the current main game screen and an effect
 * manager, and wrap GraphicsSystem texture loading and the creation and removal of bitmap and
 * alpha image objects in that screen's SceneManager. Textures are loaded under a string id, and
 * the Create methods later look them up by that same id, so loading must come first. The creation
 * and removal helpers read screenbase.SceneManager, so SetCurrentScreenBase must be called before
 * any of them. AddExplosionType chains texture loading, object creation and registration of a
 * one-shot animation with EffectManager, so EffectManager must also be assigned first.
 */
using TDGapiDraw;
using System.Windows.Forms;
using Microsoft.WindowsMobile.DirectX;
using GapiDrawNet;

namespace Starcatcher
{
    public class Cylaren
    {
        /// <summary>
        /// Every create and destroy helper below dereferences this screen's SceneManager, so it
        /// must be set before any of them runs.
        /// </summary>
        public static MainGameScreen screenbase;
        /// <summary>
        /// This class reads this field but never assigns it, so it must be set elsewhere before
        /// AddExplosionType or RewardDictionary uses it.
        /// </summary>
        public static AnimatedEffectManager EffectManager;

        public static void SetCurrentScreenBase(MainGameScreen newscreenbase)
        {
            screenbase = newscreenbase;
        }

        /// <summary>
        /// When true, this shows the wait cursor; otherwise it restores the default cursor and
        /// hides it.
        /// </summary>
        public static void SetCursorWaiting(bool waiting)
        {
            if (waiting)
            {
                Cursor.Current = Cursors.WaitCursor;
                Cursor.Show();
            }
            else
            {
                Cursor.Current = Cursors.Default;
                Cursor.Hide();
            }
        }        

        /// <summary>
        /// This loads the texture under id, then stores a mirrored copy under id + "_flipped" and
        /// passes the column and row counts through to the mirror call;
        /// CreateFastFlippedBitmapObject looks up exactly that suffixed name.
        /// </summary>
        public static void LoadAndCreateFlippedTexture(string id, string filename, int numOfCol, int numOfRow)
        {
            GraphicsSystem.CreateMirrorLeftRightTexture(
                id + "_flipped",
                GraphicsSystem.LoadTexture(id, filename),
                numOfCol,
                numOfRow
            );
        }

        public static void LoadTexture(string id, string filename)
        {
            GraphicsSystem.LoadTexture(id, filename);
        }

        public static void LoadAlphaTexture(string id, string filename)
        {
            GraphicsSystem.LoadAlphaTexture(id, filename);
        }

        /// <summary>
        /// The filename doubles as the texture id, so the texture is stored and looked up again
        /// under the same string.
        /// </summary>
        public static FastBitmapObject CreateFastBitmapObjectFromFile(string filename, Vector2 position, OriginEnum origin, int renderqueue)
        {
            GraphicsSystem.LoadTexture(filename, filename);
            FastBitmapObject obj = new FastBitmapObject(screenbase.SceneManager, GraphicsSystem.GetTexture(filename));
            obj.Position = position;
            obj.Origin = origin;
            obj.RenderQueue = renderqueue;

            return obj;
        }

        public static FastBitmapObject CreateFastBitmapObject(string id, Vector2 position, OriginEnum origin, int renderqueue)
        {
            FastBitmapObject obj = new FastBitmapObject(screenbase.SceneManager, GraphicsSystem.GetTexture(id));
            obj.Position = position;
            obj.Origin = origin;
            obj.RenderQueue = renderqueue;

            return obj;
        }

        public static FastBitmapObject CreateFastFlippedBitmapObject(string id, Vector2 position, OriginEnum origin, int renderqueue)
        {
            // Both the id texture and its id + "_flipped" texture must already be loaded, as
            // LoadAndCreateFlippedTexture does.
            FastBitmapObject obj = new FastBitmapObject(screenbase.SceneManager, GraphicsSystem.GetTexture(id), GraphicsSystem.GetTexture(id + "_flipped"));
            obj.Position = position;
            obj.Origin = origin;
            obj.RenderQueue = renderqueue;

            return obj;
        }

        public static void DestroyFastBitmapObject(FastBitmapObject obj)
        {
            screenbase.SceneManager.RemoveGraphicsObject(obj);
        }

        /// <summary>
        /// This overload always centres the origin.
        /// </summary>
        public static FastAlphaImageObject CreateFastAlphaImageObject(string id, Vector2 position, int renderqueue)
        {
            FastAlphaImageObject obj = new FastAlphaImageObject(screenbase.SceneManager, GraphicsSystem.GetAlphaTexture(id));
            obj.Origin = OriginEnum.Center;
            obj.Position = position;
            obj.RenderQueue = renderqueue;

            return obj;
        }

        public static FastAlphaImageObject CreateFastAlphaImageObject(string id, Vector2 position, OriginEnum origin)
        {
            // The render queue is fixed at 19 here, and the centred origin set by the other
            // overload is then overwritten.
            FastAlphaImageObject obj = CreateFastAlphaImageObject(id, position, 19);
            obj.Origin = origin;

            return obj;
        }

        public static void DestroyFastAlphaImageObject(FastAlphaImageObject obj)
        {
            screenbase.SceneManager.RemoveGraphicsObject(obj);
        }

        /// <summary>
        /// For example, with "Boom" the texture is registered as "BoomTexture" and the image starts
        /// at Vector2.Empty. The animation uses a columns by rows grid, runs frames starting from
        /// frame 0 over the given duration, and does not loop, so each play runs once.
        /// </summary>
        public static void AddExplosionType(string explosiontype, string imagefilename, int columns, int rows, int frames, float duration, int renderqueue)
        {
            LoadAlphaTexture(explosiontype + "Texture", imagefilename);
            FastAlphaImageObject obj = CreateFastAlphaImageObject(explosiontype + "Texture", Vector2.Empty, renderqueue);
            AnimatedEffect effect = EffectManager.CreateEffect(explosiontype, obj, renderqueue);
            AnimationSet set = new AnimationSet(columns, rows);
            Animation anim = set.CreateAnimation(explosiontype, 0, frames, duration);
            anim.IsLooping = false;
            effect.Add(new AnimationController(anim));
        }

    }
}
