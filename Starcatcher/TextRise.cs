/*
 * A floating text label that rises 0.5 units on each update and fades out over its last 40
 * updates. When its life runs out it queues itself on World's removal list. Draw chooses one of
 * three font indices from FontSize.
 */
using Microsoft.WindowsMobile.DirectX;
using TDGapiDraw;
using GapiDrawNet;
using TDBase;

namespace Starcatcher
{   
    public class TextRise
    {
        public Vector2 Position;
        public string Text;
        public int GUID;
        public int FontSize;
        public int Life;
        public float Opacity;

        public void Init()
        {
            // This sets a base life of 50 plus a random amount, truncated to an int, scaled by 20,
            // and makes the label fully opaque. Callers such as RewardDictionary may overwrite
            // Life afterwards.
            Life = 50 + (int)(MathHelper.RandomNo() * 20);
            this.Opacity = 1.0f;
        }

        public void Draw()
        {
            // The font index comes from FontSize: above 20 uses font 0, 12 to 20 uses font 1, and
            // below 12 uses font 2. So size 40 uses 0, 12 uses 1 and 8 uses 2.
            if (this.FontSize > 20)
            {
                GraphicsSystem.DrawText(0, this.Text, (int)this.Position.X, (int)this.Position.Y, DrawTextOptions.Center, this.Opacity);
            }
            else if (this.FontSize >= 12)
            {
                GraphicsSystem.DrawText(1, this.Text, (int)this.Position.X, (int)this.Position.Y, DrawTextOptions.Center, this.Opacity);
            }
            else
            {
                GraphicsSystem.DrawText(2, this.Text, (int)this.Position.X, (int)this.Position.Y, DrawTextOptions.Center, this.Opacity);
            }
        }

        public void Update()
        {
            Life--;

            if (Life < 40)
            {
                // Opacity falls linearly over the last 40 updates; for example, Life 20 gives 0.5.
                // Once Life goes negative, the clamp keeps it at 0.
                Opacity = Life / 40f;
                if (Opacity < 0)
                    Opacity = 0;
            }

            if (Life <= 0)
            {
                // This only queues the label. The actual removal happens wherever World processes
                // ToBeRemovedTextRiseList.
                World.Instance.ToBeRemovedTextRiseList.AddLast(this);
            }

            this.Position.Y -= 0.5f;
        }

        public void Terminate()
        {
        }
    }
}
