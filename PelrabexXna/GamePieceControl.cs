/*
 * Shows one game piece as an animated sprite, with an optional overlay sprite for an attached
 * power-up that copies the piece's position and opacity each frame. Movement, destruction and
 * explosion effects work by queuing animations on the base sprite control and hooking their finish
 * events, which surface as OnPieceDoneMoving and OnPieceDoneDying. MovePiece can be called while a
 * move is in progress: it reports the earlier move as done and starts the new one from the current
 * position. DestroyPieceWithExplosion also starts the destroy animations and returns a particle
 * system whose particle types match the piece's types; the caller is left with that system.
 */
using System;
using SelbeVan.Xna;
using SelbeVan.Xna.Particles;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using SelbeVan.Common;
using Pelrabex;

namespace PelrabexXna
{
    public class GamePieceControl : GenericSpriteControl
    {
        protected ISprite AttachedSprite { get; set; }

        public IGamePiece Piece{get;set;}
        public bool IsMoving { get; set; }

        public GamePieceControl(IGamePiece piece)
        {
            InitializeGamePiece(piece);
        }

        /// <summary>
        /// The main sprite comes from a resource named after the piece, so each piece name needs a
        /// matching Animatable2DConfig entry. Only Randomize and LightningBolt items get an overlay
        /// sprite; for any other item this switch assigns none.
        /// </summary>
        public void InitializeGamePiece(IGamePiece piece)
        {
            this.Piece = piece;
            m_Sprite = SpriteLoader.CreateSprite(GameContext.Resources.GetResource<Animatable2DConfig>(piece.PieceName));
            switch (piece.AttachedItem)
            {
                case PowerUpEnum.Randomize:
                    this.AttachedSprite = SpriteLoader.CreateSprite(GameContext.Resources.GetResource<Animatable2DConfig>("RandomizeItem"));
                    this.AttachedSprite.LoadContent(GameContext.Content);
                    break;
                case PowerUpEnum.LightningBolt:
                    this.AttachedSprite = SpriteLoader.CreateSprite("LightningBoltItem");
                    this.AttachedSprite.LoadContent(GameContext.Content);
                    break;
            }
        }

        /// <summary>
        /// These hiding overloads only forward to the base implementations unchanged.
        /// </summary>
        protected new void DrawSpriteDuringSpriteBatch(SpriteBatch spriteBatch)
        {
            base.DrawSpriteDuringSpriteBatch(spriteBatch);
        }
        protected new void DrawSpriteDuringSpriteBatch(SpriteBatch spriteBatch, byte opacity)
        {
            base.DrawSpriteDuringSpriteBatch(spriteBatch, opacity);
        }
        protected new void DrawSpriteDuringSpriteBatch(SpriteBatch spriteBatch, Vector2 offset)
        {
            base.DrawSpriteDuringSpriteBatch(spriteBatch, offset);
        }

        protected new void UpdateSprite(GameTime gameTime)
        {
            base.UpdateSprite(gameTime);
        }

        protected new void DrawSpriteDuringSpriteBatch(SpriteBatch spriteBatch, Vector2 offset, SpriteEffects effect)
        {
            base.DrawSpriteDuringSpriteBatch(spriteBatch, offset, effect);
        }

        /// <summary>
        /// The base sprite is updated first so the overlay copies this frame's animated opacity and
        /// position rather than the previous frame's.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            base.UpdateSprite(gameTime);

            if (AttachedSprite != null)
            {
                AttachedSprite.Opacity = base.Opacity;
                AttachedSprite.Position = base.Position;

                AttachedSprite.UpdateSprite(gameTime);
            }
        }

        /// <summary>
        /// The overlay is drawn after the piece so it is submitted on top of it.
        /// </summary>
        public void DrawDuringSpriteBatch(SpriteBatch batch)
        {
            base.DrawSpriteDuringSpriteBatch(batch);
            if (this.AttachedSprite != null)
            {
                this.AttachedSprite.DrawSpriteDuringSpriteBatch(batch);
            }
        }

        #region Piece Destroyed
        /// <summary>
        /// Queues a scale-down and then the destroy animation, and returns the latter so callers
        /// can hook the end of the whole sequence. IsDying is set at once, before any of it has
        /// played.
        /// </summary>
        public IAnimation DestroyExplosionBase()
        {
            IAnimation scaleDownAnim = AnimationLoader.CreateIAnimation(GameContext.Resources.GetResource<AnimationConfig>("ScaleDestroyAnim"));
            EnqueueAnimation(scaleDownAnim);

            IAnimation animDone = AnimationLoader.CreateIAnimation(GameContext.Resources.GetResource<AnimationConfig>("DestroyPieceAnim"));
            EnqueueAnimation(animDone);
            IsDying = true;
            return animDone;
        }

        /// <summary>
        /// OnPieceDoneDying is tied to the last animation of the destroy sequence, not the first.
        /// </summary>
        public void DestroyPiece()
        {
            IAnimation animDone = this.DestroyExplosionBase();
            animDone.AnimationFinished += new EventHandler<EventArgs>(OnDestroyAnimationFinished);

        }

       

        public bool IsDying { get; private set; }

        public ParticleSystem DestroyPieceWithExplosion(INumStream randomizer)
        {
            DestroyPiece();

         

            ParticleSystem sys = new ParticleSystem();

            // The callback rebuilds each emitter's particle list from the piece. A stone piece
            // gets only stone particles. Any other piece gets one particle type per entry in
            // PieceTypes, each with the proportional weight marker; a piece with types Blue and
            // Yellow gets blue and yellow particles.
            sys.LoadFromConfig(GameContext.Resources.GetResource<ParticleSystemConfig>("PieceExplosion"), (s,a) => {
                ParticleEmitter em = s as ParticleEmitter;
                if (em != null)
                {

                    em.ResetParticleConfigs();

                    if (Piece is StonePiece)
                    {
                        em.AddParticleType(GameContext.Resources.GetResource<Animatable2DConfig>("StonePieceExplosionParticle"), WeightsDictionary.ProportionalWeightMarker);
                    }
                    else
                    {
                        foreach (var pieceType in this.Piece.PieceTypes)
                        {
                            switch (pieceType)
                            {
                                case GamePieceEnum.Blue:
                                    em.AddParticleType(GameContext.Resources.GetResource<Animatable2DConfig>("BluePieceExplosionParticle"), WeightsDictionary.ProportionalWeightMarker);
                                    break;
                                case GamePieceEnum.Green:
                                    em.AddParticleType(GameContext.Resources.GetResource<Animatable2DConfig>("GreenPieceExplosionParticle"), WeightsDictionary.ProportionalWeightMarker);
                                    break;
                                case GamePieceEnum.Purple:
                                    em.AddParticleType(GameContext.Resources.GetResource<Animatable2DConfig>("PurplePieceExplosionParticle"), WeightsDictionary.ProportionalWeightMarker);
                                    break;
                                // Red and any type without its own case share the red particle.
                                case GamePieceEnum.Red:
                                default:
                                    em.AddParticleType(GameContext.Resources.GetResource<Animatable2DConfig>("RedPieceExplosionParticle"), WeightsDictionary.ProportionalWeightMarker);
                                    break;
                                case GamePieceEnum.Yellow:
                                    em.AddParticleType(GameContext.Resources.GetResource<Animatable2DConfig>("YellowPieceExplosionParticle"), WeightsDictionary.ProportionalWeightMarker);
                                    break;
                            }
                        }
                    }
                }
            });
            // The emitter is set up only after the config callback has chosen its particle types,
            // and it is placed at the piece's current 2D position with depth 0.
            sys.Source.InitializeEmitter(GameContext.Content, randomizer);
            sys.Source.Position = new Vector3(Position, 0);
            return sys;
        }

        public event EventHandler<EventArgs> OnPieceDoneDying;

        private void OnDestroyAnimationFinished(object sender, EventArgs e)
        {
            if (OnPieceDoneDying != null)
            {
                OnPieceDoneDying(this, EventArgs.Empty);
            }
        }
        #endregion

        // Returns the time it'll take to make the movement.
        public TimeSpan MovePiece(Vector2 sourceBoardPosition, Vector2 destinationBoardPosition, PieceMoveType type)
        {
            // Duration is 200 ms for normal moves and 500 ms for randomize moves; the same value
            // is returned to the caller.
            Vector2Animation pieceMoveAnim;
            int gravityAnimLength = 200;
            if (type == PieceMoveType.Randomize)
            {
                gravityAnimLength = 500;
            }

            // When a move is already running, listeners are told it is done right away. The new
            // animation starts from the current on-screen Position instead of sourceBoardPosition,
            // so the piece does not jump back, and IsMoving stays true.
            if (IsMoving)
            {
                RaiseDoneMovingEvent();

                pieceMoveAnim = new Vector2Animation(Position, destinationBoardPosition, gravityAnimLength, AnimPlayEnum.Once, AnimPropertyEnum.Position);
                
            }
            else
            {
                pieceMoveAnim = new Vector2Animation(sourceBoardPosition, destinationBoardPosition, gravityAnimLength, AnimPlayEnum.Once, AnimPropertyEnum.Position);
                IsMoving = true;
            }

            pieceMoveAnim.AnimationFinished += PieceMoveAnim_AnimationFinished;
            EnqueueAnimation(pieceMoveAnim);

            
            return TimeSpan.FromMilliseconds(gravityAnimLength);
        }

        /// <summary>
        /// Clears IsMoving before raising the event, so a handler that starts a new move takes the
        /// normal branch of MovePiece.
        /// </summary>
        void PieceMoveAnim_AnimationFinished(object sender, EventArgs e)
        {
            IsMoving = false;
            RaiseDoneMovingEvent();
        }

        /// <summary>
        /// Public, so other code can signal that a move is done without an animation finishing.
        /// </summary>
        public void RaiseDoneMovingEvent()
        {
            if (OnPieceDoneMoving != null)
            {
                OnPieceDoneMoving(this, EventArgs.Empty);
            }
        }

        public  event EventHandler<EventArgs> OnPieceDoneMoving;
    }
}
