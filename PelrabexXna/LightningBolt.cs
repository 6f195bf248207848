using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using SelbeVan.Common;
using SelbeVan.Xna;

namespace PelrabexXna
{
    /// <summary>
    /// A jagged bolt of light, struck down a column of the game board from its Position.
    /// It is drawn with its own primitives (not during a sprite batch) and fades with its opacity animation.
    /// </summary>
    public class LightningBolt : Animatable2dBase
    {
        private const float SegmentLength = 100f;
        private const float BoltWidth = 12f;

        private static BasicEffect s_Effect;

        private VertexPositionColor[] m_Vertices;
        private List<Vector2> m_Points;

        /// <param name="rand">Random stream that shapes the bolt</param>
        /// <param name="maxOffset">How far the bolt may stray sideways from its line</param>
        /// <param name="startY">Where the bolt starts, below Position</param>
        /// <param name="endY">Where the bolt ends, below Position</param>
        public LightningBolt(INumStream rand, int maxOffset, int startY, int endY)
        {
            m_Points = new List<Vector2>();
            // A point is placed every SegmentLength from startY. Only the first point sits on the
            // line; the later ones are shifted sideways around it. Example: startY 0, endY 250
            // gives y = 0, 100, 200, then 250, so 3 segments and 18 vertices.
            for (float y = startY; y < endY; y += SegmentLength)
            {
                float x = m_Points.Count == 0 ? 0 : (float)(rand.NextDouble(2 * maxOffset) - maxOffset);
                m_Points.Add(new Vector2(x, y));
            }
            // The last point is always back on the line at endY.
            m_Points.Add(new Vector2(0, endY));
            // Six vertices per segment, forming two triangles that make a quad BoltWidth wide.
            m_Vertices = new VertexPositionColor[(m_Points.Count - 1) * 6];
        }

        /// <summary>
        /// This must run before any bolt is drawn; every bolt shares the one effect.
        /// </summary>
        public static void InitLightningBolt(GraphicsDevice device, ContentManager content)
        {
            s_Effect = new BasicEffect(device);
            s_Effect.VertexColorEnabled = true;
        }

        public void Update(GameTime gameTime)
        {
            if (IsAnimating)
            {
                UpdateAnimations((int)gameTime.ElapsedGameTime.TotalMilliseconds);
            }
        }

        public void Draw(GraphicsDevice device, Matrix transform)
        {
            Color color = new Color(Color.R, Color.G, Color.B, Opacity);
            for (int i = 0; i < m_Points.Count - 1; i++)
            {
                Vector2 a = Position + m_Points[i];
                Vector2 b = Position + m_Points[i + 1];
                // The perpendicular of the segment, scaled to half the width, so the quad is
                // centred on the segment.
                Vector2 side = Vector2.Normalize(new Vector2(b.Y - a.Y, a.X - b.X)) * (BoltWidth / 2);

                m_Vertices[i * 6 + 0] = new VertexPositionColor(new Vector3(a - side, 0), color);
                m_Vertices[i * 6 + 1] = new VertexPositionColor(new Vector3(a + side, 0), color);
                m_Vertices[i * 6 + 2] = new VertexPositionColor(new Vector3(b - side, 0), color);
                m_Vertices[i * 6 + 3] = new VertexPositionColor(new Vector3(b - side, 0), color);
                m_Vertices[i * 6 + 4] = new VertexPositionColor(new Vector3(a + side, 0), color);
                m_Vertices[i * 6 + 5] = new VertexPositionColor(new Vector3(b + side, 0), color);
            }

            Viewport viewport = device.Viewport;
            s_Effect.World = transform;
            s_Effect.View = Matrix.Identity;
            // Pixel coordinates with y pointing down, so the bolt lines up with sprite-batch
            // drawing under the same transform.
            s_Effect.Projection = Matrix.CreateOrthographicOffCenter(0, viewport.Width, viewport.Height, 0, 0, 1);

            // These device states are set directly and stay in effect after this call.
            device.BlendState = BlendState.Additive;
            device.RasterizerState = RasterizerState.CullNone;
            device.DepthStencilState = DepthStencilState.None;
            s_Effect.CurrentTechnique.Passes[0].Apply();
            device.DrawUserPrimitives(PrimitiveType.TriangleList, m_Vertices, 0, m_Vertices.Length / 3);
        }
    }
}
