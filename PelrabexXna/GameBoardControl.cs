/*
 * Presents a puzzle game board on screen and turns the model's events into visuals. It listens to
 * the board and player model, keeps a GamePieceControl for each model piece, and shows floating
 * score labels, item sprites, lightning bolts and particle systems as pieces are added, moved,
 * solved or destroyed. Calls must come in order: the constructor, then InitializeGameBoard, then
 * LoadContent (which reads the board size and loads the font the labels need), then Update and
 * Draw once per frame. Short-lived visuals sit in lists that are pruned when their final animation
 * finishes. The TimedQueue holds labels back until their delay has passed, and a move countdown
 * blocks selector activation while pieces are still sliding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using SelbeVan.Xna;
using Pelrabex;
using SelbeVan.Common;
using SelbeVan.Xna.Particles;

namespace PelrabexXna
{
    public class GameBoardControl
    {
        /// <summary>
        /// Half the spacing between pieces. GetPiecePosFromBoardPos doubles it, so neighbouring
        /// pieces are 113.4 px apart horizontally and 105.6 px apart vertically.
        /// </summary>
        private const float PieceWidth = 56.7f;
        private const float PieceHeight = 52.8f;

        /// <summary>
        /// Command pieces sit at odd multiples of these values, which is the midpoint between piece
        /// x and piece x+1. For x = 0 that gives 56.7, halfway between 0 and 113.4, so each command
        /// piece is centred among a 2x2 block of pieces.
        /// </summary>
        private const float CommandWidth = 56.7f;
        private const float CommandHeight = 52.8f;

        /// <summary>
        /// Pixel size of the board background texture; halved below.
        /// </summary>
        private const float BoardHeight = 926; // board background height
        private const float BoardWidth = 986; // board background width

        private const float HalfBoardWidth = BoardWidth * .5f;
        private const float HalfBoardHeight = BoardHeight * .5f;

        /// <summary>
        /// Number of bonus awards whose congratulation label is still waiting in the queue. Each
        /// new award is delayed 300 ms per waiting award so that awards arriving close together
        /// appear one after another.
        /// </summary>
        private int m_numBonusPointAwardLabels;

        /// <summary>
        /// Only creates empty collections. The board, player and content arrive later through
        /// InitializeGameBoard and LoadContent.
        /// </summary>
        public GameBoardControl()
        {
           m_GamePieces = new List<GamePieceControl>();
           m_CommandPieces = new List<CommandPieceControl>();
           m_PointLabels = new List<LabelControl>();
           m_ItemSprites = new List<ISprite>();
           m_Bolts = new List<LightningBolt>();
           m_TimedQueue = new TimedQueue();
        }

        /// <summary>
        /// Must run before LoadContent, because LoadContent reads m_GameBoard's dimensions to build
        /// the command grid.
        /// </summary>
        public void InitializeGameBoard(GraphicsDevice device, IGameEngine gameEngine, Player player)
        {
            m_Player = player;
            m_GameEngine = gameEngine;
            m_GameBoard = player.GameBoard;
            // These handlers keep m_GamePieces in step with the model board: add a control,
            // animate a move, start a death effect, or drop everything on a clear.
            m_GameBoard.GamePieceAdded += new EventHandler<GamePieceAddedEventArgs>(m_GameBoard_GamePieceAdded);
            m_GameBoard.GamePieceDestroyed +=new EventHandler<GamePieceDestroyedEventArgs>(m_GameBoard_GamePieceDestroyed);
            m_GameBoard.GamePieceMoved +=new EventHandler<GamePieceMovedEventArgs>(m_GameBoard_GamePieceMoved);
            m_GameBoard.GameBoardCleared +=new EventHandler<EventArgs>(m_GameBoard_GameBoardCleared);

            m_Player.GroupAndSubGroupsSolved += new EventHandler<GroupAndSubGroupsDestroyedEventArgs>(OnPlayerGroupAndSubGroupsSolved);
            m_Player.BonusPointsAwarded += new EventHandler<BonusPointsEventArgs>(OnBonusPointsAwarded);
        }

        /// <summary>
        /// Queues a congratulation label and its point label under it. With no awards waiting, they
        /// are queued at 0 ms and 200 ms. If a second award arrives while the first is still
        /// waiting, the counter is 1, so its labels are queued at 300 ms and 500 ms.
        /// </summary>
        private void OnBonusPointsAwarded(object sender, BonusPointsEventArgs e)
        {
            LabelControl congratLabel = GetCongratNote(e.Message);

            LabelControl scoreLabel = CreatePointLabel(e.Points);
            // Centres the score label horizontally under the congratulation label and places it
            // just below that label's bottom edge.
            scoreLabel.Position = new Vector2(
                congratLabel.Position.X + congratLabel.Size.X / 2.0f - scoreLabel.Size.X / 2.0f, 
                congratLabel.Position.Y + congratLabel.Size.Y);

            // Adding to m_PointLabels is what makes the label update and draw. Lowering the
            // counter here shortens the delay for later awards.
            m_TimedQueue.Enqueue(congratLabel, TimeSpan.FromMilliseconds(m_numBonusPointAwardLabels * 300), delegate(object o, ItemEventArgs a)
            {
                m_PointLabels.Add((LabelControl) a.Item); 
                m_numBonusPointAwardLabels--;
                GameContext.Audio.PlaySound("boost3");
            });

            m_TimedQueue.Enqueue(scoreLabel, TimeSpan.FromMilliseconds(m_numBonusPointAwardLabels * 300 + 200),
                delegate(object o, ItemEventArgs a)
            {
                m_PointLabels.Add((LabelControl)a.Item);
            });

            // Raised only after both enqueues, so this award's delays used the count from before
            // it.
            m_numBonusPointAwardLabels++;
        }

        /// <summary>
        /// Only pieces, labels and item sprites are dropped. Bolts, command pieces and labels still
        /// waiting in m_TimedQueue are kept, so queued labels can still appear after a clear.
        /// </summary>
        void m_GameBoard_GameBoardCleared(object sender, EventArgs e)
        {
            m_GamePieces.Clear();
            m_PointLabels.Clear();
            m_ItemSprites.Clear();
        }

        /// <summary>
        /// Centres the message on the fixed point (263, 293) by subtracting half of the text size
        /// that MeasureString reports. Then it applies the same position and fade animations as a
        /// point label.
        /// </summary>
        private LabelControl GetCongratNote(string message)
        {
            LabelControl label = new LabelControl();
            label.Initialize(m_Font);

            label.Position = new Vector2(263, 293);
            Vector2 offset = m_Font.MeasureString(message) / 2.0f;
            label.Position -= offset;

            label.Text = message;
            label.Scale = new Vector2(1.5f);
            label.Color = Color.YellowGreen;

            IAnimation pointsLabelPosAnim = AnimationLoader.CreateIAnimation(GameContext.Resources.GetResource<AnimationConfig>("PointsLabelPositionAnim"));
            label.EnqueueAnimation(pointsLabelPosAnim);

            IAnimation pointsLabelOpacityAnim = AnimationLoader.CreateIAnimation(GameContext.Resources.GetResource<AnimationConfig>("PointsLabelOpacityAnim"));
            // When the fade ends, OnPointScoreAnimationDone removes every label and item sprite
            // that has stopped animating.
            pointsLabelOpacityAnim.AnimationFinished += new EventHandler<EventArgs>(OnPointScoreAnimationDone);
            label.EnqueueAnimation(pointsLabelOpacityAnim);
            return label;
        }

        /// <summary>
        /// Builds one label for the main group's score, an optional message label, and labels for
        /// the sub-groups. It tracks the widest label and the total height, clamps the stack's
        /// centre so it stays within the board area, then lays the labels out in a staggered
        /// column. The first label shows at once and the rest follow 150 ms apart.
        /// </summary>
        public void OnPlayerGroupAndSubGroupsSolved(object sender, GroupAndSubGroupsDestroyedEventArgs e)
        {
            // let's get our main group first
            List<LabelControl> labelControls = new List<LabelControl>();

            labelControls.Add(CreatePointLabel(e.MainGroup.Score));
            float xSize = labelControls[0].Size.X;
            float ySize = labelControls[0].Size.Y;

            Logs.GameView.Info("Creating main group label: {0}", labelControls[0]);

            if (!String.IsNullOrEmpty(e.Message))
            {
                labelControls.Add(GetCongratNote(e.Message));
                xSize = Math.Max(xSize, labelControls[1].Size.X);
                ySize += labelControls[1].Size.Y;
                Logs.GameView.Info("Adding message label: {0}", labelControls[1]);

                GameContext.Audio.PlaySound("boost3");
            }

            // if there are a lot of sub groups, lets show them as one unit
            if (e.SubGroups.Length > 5)
            {
                int subGroupScore = 0;
                foreach (SolvedGroupInfo subGroup in e.SubGroups)
                {
                    subGroupScore += subGroup.Score;
                }

                LabelControl lastLabel = CreatePointLabel(subGroupScore);
                labelControls.Add(lastLabel);
                xSize = Math.Max(xSize, lastLabel.Size.X);
                ySize += lastLabel.Size.Y;
                Logs.GameView.Info("Adding single sub-group label: {0}", lastLabel);
            }
            else
            {
                foreach (SolvedGroupInfo subGroup in e.SubGroups)
                {
                    LabelControl lastLabel = CreatePointLabel(subGroup.Score);
                    labelControls.Add(lastLabel);
                    xSize = Math.Max(xSize, lastLabel.Size.X);
                    ySize += lastLabel.Size.Y;
                    Logs.GameView.Info("Adding sub-group label: {0}", lastLabel);
                }
            }

            float yPositionOffset = 0.0f;
            float xPositioningDelta = -20.0f;
            float xOffset = xSize / 2.0f;
            float yOffset = ySize / 2.0f;

            Logs.GameView.Verbose(
                "MainGroup Average location is: {0}, {1}",
                e.MainGroup.GroupBoardX,
                e.MainGroup.GroupBoardY);

            // The group's board coordinates converted to pixels; this is the centre of the label
            // stack.
            Vector2 basePos = GetPiecePosFromBoardPos(e.MainGroup.GroupBoardX, e.MainGroup.GroupBoardY);
            
            
                // make sure the labels wont appear off the board
            basePos = new Vector2(
                Math.Min(Math.Max(xOffset, basePos.X), Math.Max(0, 1000 - xOffset)),
                Math.Min(Math.Max(yOffset + 50, basePos.Y), Math.Max(0, 950 - yOffset)));

            Logs.GameView.Verbose("max XSize = {0}, totalYSize = {1}, basePos = {2}", xSize, ySize, basePos);

            // Each label is centred on basePos.X and then shifted by a delta that starts at -20
            // and grows by 20 per label (-20, 0, 20, ...), giving a diagonal stagger. Y starts at
            // the top of the stack and advances by each label's height minus 50, so labels
            // overlap; after an 80 px label the next one starts 30 px lower.
            for (int labelIndex = 0;
                labelIndex < labelControls.Count;
                labelIndex++)
            {
                labelControls[labelIndex].Position =
                    new Vector2(
                    basePos.X - (labelControls[labelIndex].Size.X / 2.0f) + xPositioningDelta,
                    basePos.Y - yOffset + yPositionOffset);
                Logs.GameView.Verbose("Final label positioning: {0}", labelControls[labelIndex]);

                xPositioningDelta += 20.0f;
                yPositionOffset += (labelControls[labelIndex].Size.Y - 50);

                // The first label is shown immediately. Label n is queued with a delay of 150·n
                // ms, i.e. 150, 300, and so on.
                if (labelIndex > 0)
                {
                    m_TimedQueue.Enqueue(labelControls[labelIndex], 
                        TimeSpan.FromMilliseconds(150 * labelIndex), delegate (object o, ItemEventArgs a)
                    {
                        m_PointLabels.Add((LabelControl)a.Item); 
                    });
                }
                else
                {
                    m_PointLabels.Add(labelControls[labelIndex]);
                }
            }
        }

        /// <summary>
        /// Label scale grows with the score after clamping it to [600, 10000]. A score of 600 or
        /// less gives 600/2937.5 + 0.596 ≈ 0.8. A score of 10000 or more gives ≈ 4.0, with linear
        /// growth in between.
        /// </summary>
        private LabelControl CreatePointLabel(int score)
        {
            LabelControl label = new LabelControl();
            label.Initialize(m_Font);

            label.Text = score.ToString();
            label.Color = Color.Yellow;
            int scoreForSizing = Math.Max(600, score);
            scoreForSizing = Math.Min(scoreForSizing, 10000);
            float scale = scoreForSizing / 2937.5f + 0.596f;
            label.Scale = new Vector2(scale);

            IAnimation pointsLabelPosAnim = AnimationLoader.CreateIAnimation(GameContext.Resources.GetResource<AnimationConfig>("PointsLabelPositionAnim"));
            label.EnqueueAnimation(pointsLabelPosAnim);

            IAnimation pointsLabelOpacityAnim = AnimationLoader.CreateIAnimation(GameContext.Resources.GetResource<AnimationConfig>("PointsLabelOpacityAnim"));
            pointsLabelOpacityAnim.AnimationFinished += new EventHandler<EventArgs>(OnPointScoreAnimationDone);
            label.EnqueueAnimation(pointsLabelOpacityAnim);
            return label;
        }

        /// <summary>
        /// Removes every bolt that has stopped animating, not just the one whose animation raised
        /// the event. Walking backwards keeps RemoveAt from skipping the element after a removed
        /// one.
        /// </summary>
        private void OnBoltOpacityAnimDone(object sender, EventArgs args)
        {
            for (int index = m_Bolts.Count - 1; index >= 0; index--)
            {
                if (!m_Bolts[index].IsAnimating)
                {
                    m_Bolts.RemoveAt(index);
                }
            }
        }

        /// <summary>
        /// Same backward prune as for bolts, applied to item sprites.
        /// </summary>
        private void OnItemSpriteAnimationDone(object sender, EventArgs args)
        {
            for (int index = m_ItemSprites.Count - 1; index >= 0; index--)
            {
                if (!m_ItemSprites[index].IsAnimating)
                {
                    m_ItemSprites.RemoveAt(index);
                }
            }
        }

        /// <summary>
        /// A finished label fade prunes idle item sprites as well as idle labels.
        /// </summary>
        private void OnPointScoreAnimationDone(object sender, EventArgs args)
        {
            for (int index = m_ItemSprites.Count - 1; index >= 0; index--)
            {
                if (!m_ItemSprites[index].IsAnimating)
                {
                    m_ItemSprites.RemoveAt(index);
                }
            }

            for (int index = m_PointLabels.Count - 1; index >= 0; index--)
            {
                if (!m_PointLabels[index].IsAnimating)
                {
                    m_PointLabels.RemoveAt(index);
                }
            }
        }

        /// <summary>
        /// Single throws if more than one control wraps the same model piece, so each piece must
        /// have at most one control. A piece with no control is ignored.
        /// </summary>
        void m_GameBoard_GamePieceMoved(object sender, GamePieceMovedEventArgs e)
        {
            var query = from p in m_GamePieces
                        where p.Piece == e.Piece
                        select p;

            if (query.Count() > 0)
            {
                GamePieceControl piece = query.Single();

                TimeSpan pieceMoveTime = piece.MovePiece(
                    GetPiecePosFromBoardPos(e.SX, e.SY),
                    GetPiecePosFromBoardPos(e.DX, e.DY), e.MoveType);

                // keep track of the piece that will last the longest, to wait before the next opportunity for activation
                if (pieceMoveTime > m_BlockActivationWhilePiecesMoving)
                {
                    m_BlockActivationWhilePiecesMoving = pieceMoveTime;
                }
            }
        }

        private void SelectorMoveAnim_AnimationFinished(object sender, EventArgs e)
        {
            m_SelectorMoving = false;
        }

        /// <summary>
        /// The control is not removed here. It stays in m_GamePieces until its death animation
        /// raises OnPieceDoneDying.
        /// </summary>
        void m_GameBoard_GamePieceDestroyed(object sender, GamePieceDestroyedEventArgs e)
        {
            var query = from p in m_GamePieces
                        where p.Piece == e.Piece
                        select p;

            if (query.Count() > 0)
            {
                GamePieceControl piece = query.Single();
                DestroyPieceCore(piece, e.X, e.Y);
            }
        }

        /// <summary>
        /// If the piece carries a power-up, plays a pickup sound and shows that item's sprite; a
        /// lightning bolt power-up gets a bolt effect instead. In every case it starts the
        /// explosion, hands the particle system to GamePieceExplosionEvent subscribers, and waits
        /// for the death to finish before removing the control.
        /// </summary>
        private void DestroyPieceCore(GamePieceControl piece, int X, int Y)
        {
            if (piece.Piece.AttachedItem != PowerUpEnum.None)
            {
                PelrabexGame.Audio.PlaySound("GotItem");
                switch (piece.Piece.AttachedItem)
                {
                    case PowerUpEnum.Bomb:
                        AddItemSprite(GameContext.Resources.GetResource<Animatable2DConfig>("BombItem"), X, Y);
                        break;
                    case PowerUpEnum.Airstrike:
                        AddItemSprite(GameContext.Resources.GetResource<Animatable2DConfig>("AirstrikeItem"), X, Y);
                        break;
                    case PowerUpEnum.TimeStop:
                        AddItemSprite(GameContext.Resources.GetResource<Animatable2DConfig>("TimestopItem"), X, Y);
                        break;
                    case PowerUpEnum.LightningBolt:
                        AddLightningBolt(X, Y);
                        break;
                    default:
                        break;
                }
            }

            ParticleSystem system = piece.DestroyPieceWithExplosion(m_GameEngine.Rand);
            if (GamePieceExplosionEvent != null)
            {
                GamePieceExplosionEvent.Invoke(this, new AddParticleSystemEventArgs(system));
            }
            piece.OnPieceDoneDying += new EventHandler<EventArgs>(OnPieceDoneDying);
        }

        /// <summary>
        /// Places the item sprite at the piece's pixel position and queues position, opacity and
        /// scale animations. Only the opacity animation's end triggers pruning.
        /// </summary>
        private void AddItemSprite(Animatable2DConfig config, int boardX, int boardY)
        {
            ISprite itemSprite = SpriteLoader.CreateSprite(config);
            itemSprite.LoadContent(ContentMgr);

            itemSprite.Position = GetPiecePosFromBoardPos(boardX, boardY);

            IAnimation pieceAppearPosAnim = AnimationLoader.CreateIAnimation(GameContext.Resources.GetResource<AnimationConfig>("ItemPositionAnim"));
            itemSprite.EnqueueAnimation(pieceAppearPosAnim);

            IAnimation pieceAppearOpacityAnim = AnimationLoader.CreateIAnimation(GameContext.Resources.GetResource<AnimationConfig>("ItemOpacityAnim"));
            pieceAppearOpacityAnim.AnimationFinished += new EventHandler<EventArgs>(OnItemSpriteAnimationDone);
            itemSprite.EnqueueAnimation(pieceAppearOpacityAnim);

            IAnimation pieceAppearScaleAnim = AnimationLoader.CreateIAnimation(GameContext.Resources.GetResource<AnimationConfig>("ItemScaleAnim"));
            itemSprite.EnqueueAnimation(pieceAppearScaleAnim);

            m_ItemSprites.Add(itemSprite);
        }

        /// <summary>
        /// Places the bolt in the piece's column, 150 px above row 0. A lightning-ball particle
        /// system is placed in the same column at the board's middle row and is passed to the same
        /// event used for explosions.
        /// </summary>
        public void AddLightningBolt(int boardX, int boardY)
        {
            LightningBolt bolt = new LightningBolt(m_Player.GameEngine.Rand, 50, 0, 2100);
            bolt.Position = GetPiecePosFromBoardPos(boardX, 0) + new Vector2(0, -150);
            IAnimation boltOpacityAnim = AnimationLoader.CreateIAnimation(GameContext.Resources.GetResource<AnimationConfig>("BoltOpacityAnim"));
            boltOpacityAnim.AnimationFinished +=new EventHandler<EventArgs>(OnBoltOpacityAnimDone);
            bolt.EnqueueAnimation(boltOpacityAnim);
            m_Bolts.Add(bolt);

            GameContext.Audio.PlaySound("LightningBolt");

            // light ball effect
            ParticleSystem lightningSystem = new ParticleSystem();
            lightningSystem.LoadFromConfig(GameContext.Resources.GetResource<ParticleSystemConfig>("lightningBall_effect"));
            lightningSystem.Source.InitializeEmitter(GameContext.Content, m_Player.GameEngine.Rand);
            // Integer division: a board 9 rows high puts the ball at row 4.
            lightningSystem.Source.Position = new Vector3(GetPiecePosFromBoardPos(boardX, m_GameBoard.BoardHeight / 2), 0);

            if (GamePieceExplosionEvent != null)
            {
                GamePieceExplosionEvent.Invoke(this, new AddParticleSystemEventArgs(lightningSystem));
            }
        }

        /// <summary>
        /// Unsubscribes before removing, so a finished control keeps no handler from this class. A
        /// sender that is not a GamePieceControl is ignored.
        /// </summary>
        private void OnPieceDoneDying(object sender, EventArgs e)
        {
            GamePieceControl piece = sender as GamePieceControl;
            if (piece != null)
            {
                piece.OnPieceDoneDying -= OnPieceDoneDying;
                m_GamePieces.Remove(piece);
            }
        }

        /// <summary>
        /// Creates a control at the piece's target cell, loads it with the stored ContentManager,
        /// and queues a fade-in and a drop-in animation. Penalty pieces use their own drop
        /// animation and sound. The end of the drop raises ShouldCheckForSolved.
        /// </summary>
        void m_GameBoard_GamePieceAdded(object sender, GamePieceAddedEventArgs e)
        {
            GamePieceControl piece = new GamePieceControl(e.Piece);
            SetPiecePositionFromGamePos(piece, e.X, e.Y);
            piece.LoadContent(ContentMgr);

            IAnimation pieceAppearOpacityAnim = AnimationLoader.CreateIAnimation(GameContext.Resources.GetResource<AnimationConfig>("PieceAppearOpacityAnim"));
            piece.EnqueueAnimation(pieceAppearOpacityAnim);

            IAnimation pieceAppearPosAnim;
            if (e.IsPenalty)
            {
                pieceAppearPosAnim = AnimationLoader.CreateIAnimation(GameContext.Resources.GetResource<AnimationConfig>("PenaltyPieceAppearPositionAnim"));
                PelrabexGame.Audio.PlaySound("PenaltyPieceDrop");
            }
            else
            {
                pieceAppearPosAnim = AnimationLoader.CreateIAnimation(GameContext.Resources.GetResource<AnimationConfig>("PieceAppearPositionAnim"));
                PelrabexGame.Audio.PlaySound("PieceDrop");
            }
            pieceAppearPosAnim.AnimationFinished +=new EventHandler<EventArgs>(OnPieceAppearedPosAnimDone);

            piece.EnqueueAnimation(pieceAppearPosAnim);

            // Runs one update with an empty GameTime so the first animation frame is applied
            // before the piece is first drawn.
            piece.Update(new GameTime()); // hack to prevent a flicker
                            
            m_GamePieces.Add(piece);
        }

        public event EventHandler<EventArgs> ShouldCheckForSolved;

        /// <summary>
        /// Unsubscribes from the finished animation so each drop raises ShouldCheckForSolved only
        /// once.
        /// </summary>
        private void OnPieceAppearedPosAnimDone(object sender, EventArgs e)
        {
            IAnimation anim = sender as IAnimation;
            anim.AnimationFinished -= OnPieceAppearedPosAnimDone;

            if (ShouldCheckForSolved != null)
            {
                ShouldCheckForSolved.Invoke(this, EventArgs.Empty);
            }
        }
        
        /// <summary>
        /// Loads the background and font, places the selector at command cell (0, 0), and reloads
        /// any controls that already exist. It then builds one command piece per 2x2 block of
        /// pieces, so a 6x12 board gets 5 x 11 = 55 command pieces.
        /// </summary>
        public void LoadContent(ContentManager content)
        {
            ContentMgr = content;

            m_BoardBackground = ContentMgr.Load<Texture2D>("mainboard");
            m_Font = ContentMgr.Load<SpriteFont>("BigFont");

            m_PieceSelector = new PieceSelector();
            m_PieceSelector.LoadContent(content);
            SetCommandPositionFromGamePos(m_PieceSelector, 0, 0);

            for (int index = 0; index < m_GamePieces.Count; index++)
            {
                m_GamePieces[index].LoadContent(content);
            }

            for (int j = 0; j < m_GameBoard.BoardHeight - 1; j++)
            {
                for (int i = 0; i < m_GameBoard.BoardWidth-1; i++)
                {
                    CommandPieceControl piece = new CommandPieceControl();
                    SetCommandPositionFromGamePos(piece, i, j);
                    piece.LoadContent(content);
                    m_CommandPieces.Add(piece);
                }
            }
        }

        /// <summary>
        /// The queue is advanced first, so labels released this frame are also updated this frame.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            m_TimedQueue.Update(gameTime.ElapsedGameTime.TotalMilliseconds);

            if (m_BlockActivationWhilePiecesMoving > TimeSpan.Zero)
            {
                m_BlockActivationWhilePiecesMoving -= gameTime.ElapsedGameTime;

                // safety net
                if (m_BlockActivationWhilePiecesMoving < TimeSpan.Zero)
                {
                    m_BlockActivationWhilePiecesMoving = TimeSpan.Zero;
                }
            }

            for (int index = 0; index < m_GamePieces.Count; index++)
            {
                m_GamePieces[index].Update(gameTime);
            }

            for (int index = 0; index < m_CommandPieces.Count; index++)
            {
                m_CommandPieces[index].UpdateSprite(gameTime);
            }

            for (int index = 0; index < m_PointLabels.Count; index++)
            {
                m_PointLabels[index].Update(gameTime);
            }

            for (int index = 0; index < m_ItemSprites.Count; index++)
            {
                m_ItemSprites[index].UpdateSprite(gameTime);
            }

            for (int index = 0; index < m_Bolts.Count; index++)
            {
                m_Bolts[index].Update(gameTime);
            }

            m_PieceSelector.UpdateSprite(gameTime);
        }

        /// <summary>
        /// Draws back to front: background (offset by -96, -96), command pieces, game pieces,
        /// selector, item sprites, then labels on top. Bolts are not drawn here but in
        /// DrawOverlays.
        /// </summary>
        public void Draw(SpriteBatch batch)
        {
            batch.Draw(m_BoardBackground, new Vector2(-96, -96), Color.White);

            for (int index = 0; index < m_CommandPieces.Count; index++)
            {
                m_CommandPieces[index].DrawSpriteDuringSpriteBatch(batch);
            }

            for (int index = 0; index < m_GamePieces.Count; index++)
            {
                m_GamePieces[index].DrawDuringSpriteBatch(batch);
            }

            m_PieceSelector.DrawSpriteDuringSpriteBatch(batch);

            for (int index = 0; index < m_ItemSprites.Count; index++)
            {
                m_ItemSprites[index].DrawSpriteDuringSpriteBatch(batch);
            }

            for (int index = 0; index < m_PointLabels.Count; index++)
            {
                m_PointLabels[index].DrawDuringSpriteBatch(batch);
            }
        }

        /// <summary>
        /// Bolts draw themselves with the graphics device and the given transform, outside the
        /// sprite batch used by Draw.
        /// </summary>
        public void DrawOverlays(Matrix transform)
        {
            for (int index = 0; index < m_Bolts.Count; index++)
            {
                m_Bolts[index].Draw(GameContext.GraphicsDevice, transform);
            }
        }

        private void SetPiecePositionFromGamePos(ISprite sprite, int x, int y)
        {
            sprite.Position = GetPiecePosFromBoardPos(x, y);
        }

        private void SetCommandPositionFromGamePos(ISprite sprite, int x, int y)
        {
            sprite.Position = GetCommandPiecePosFromBoardPos(x, y);
        }

        /// <summary>
        /// Pixel centre of command cell (x, y), which is the midpoint of the four pieces around it.
        /// </summary>
        public Vector2 GetCommandPiecePosFromBoardPos(int x, int y)
        {
            return new Vector2((2*x+1) * CommandWidth, (2*y+1) * CommandHeight);
        }

        /// <summary>
        /// Pixel position of piece cell (x, y); cell (0, 0) maps to the origin.
        /// </summary>
        public Vector2 GetPiecePosFromBoardPos(int x, int y)
        {
            return new Vector2(2*x * PieceWidth, 2*y * PieceHeight);
        }

        /// <summary>
        /// Ignores input while the previous selector move is still animating. The selector is
        /// clamped to [0, Width - 2] and [0, Height - 2], matching the command grid; on a 6-wide
        /// board x runs 0 to 4. An animation is started, and input locked, only when the position
        /// actually changes; SelectorMoveAnim_AnimationFinished unlocks it.
        /// </summary>
        public void MoveSelector(int xDelta, int yDelta)
        {
            const int MoveAnimationDelay = 150;

            if (!m_SelectorMoving)
            {
                int oldX = m_PieceSelector.BoardPosX;
                int oldY = m_PieceSelector.BoardPosY;

                m_PieceSelector.BoardPosX += xDelta;

                if (m_PieceSelector.BoardPosX < 0)
                {
                    m_PieceSelector.BoardPosX = 0;
                }

                if (m_PieceSelector.BoardPosX > m_GameBoard.BoardWidth - 2)
                {
                    m_PieceSelector.BoardPosX = m_GameBoard.BoardWidth - 2;
                }

                m_PieceSelector.BoardPosY += yDelta;

                if (m_PieceSelector.BoardPosY < 0)
                {
                    m_PieceSelector.BoardPosY = 0;
                }

                if (m_PieceSelector.BoardPosY > m_GameBoard.BoardHeight - 2)
                {
                    m_PieceSelector.BoardPosY = m_GameBoard.BoardHeight - 2;
                }

                if (oldX != m_PieceSelector.BoardPosX || oldY != m_PieceSelector.BoardPosY)
                {
                    Vector2Animation anim = new Vector2Animation(GetCommandPiecePosFromBoardPos(oldX, oldY), GetCommandPiecePosFromBoardPos(m_PieceSelector.BoardPosX, m_PieceSelector.BoardPosY), MoveAnimationDelay, AnimPlayEnum.Once, AnimPropertyEnum.Position);
                    anim.AnimationFinished += new EventHandler<EventArgs>(SelectorMoveAnim_AnimationFinished);
                    m_PieceSelector.EnqueueAnimation(anim);
                    m_SelectorMoving = true;
                    PelrabexGame.Audio.PlaySound("CursorMove");
                }
            }
        }

        /// <summary>
        /// Does nothing while pieces are still moving. Otherwise it finds the command control under
        /// the selector by exact Vector2 equality, which works because both positions come from
        /// GetCommandPiecePosFromBoardPos. It rotates that control's sprite, then asks the player's
        /// current piece mover to act on the model.
        /// </summary>
        public void ActivateSelector(PieceActivationType activationType)
        {
            if (m_BlockActivationWhilePiecesMoving == TimeSpan.Zero)
            {
                Vector2 selectorPos = GetCommandPiecePosFromBoardPos(m_PieceSelector.BoardPosX, m_PieceSelector.BoardPosY);

                var query = from p in m_CommandPieces
                            where p.Position.Equals(selectorPos)
                            select p;

                if (query.Count() > 0)
                {
                    CommandPieceControl activiatedPiece = query.Single();

                    if (activationType == PieceActivationType.Primary)
                    {
                        activiatedPiece.RotateClockwise();
                    }
                    else if (activationType == PieceActivationType.Secondary)
                    {
                        activiatedPiece.RotateCounterClockwise();
                    }
                }

                // The returned score decides which sound plays: above zero means pieces were
                // rotated, zero or below plays the other sound.
                int totalScore = m_Player.CurrentPieceMover.CommandPieceActivated(m_GameEngine, m_Player, m_PieceSelector.BoardPosX, m_PieceSelector.BoardPosY, activationType);

                // if we managed to rotate some pieces
                if (totalScore > 0)
                {
                    // play some sound effect for the rotate
                    PelrabexGame.Audio.PlaySound("Rotate");
                }
                else
                {
                    // play some sound effect for the deny
                    PelrabexGame.Audio.PlaySound("CommandPieceActivated");
                }
            }
        }

        /// <summary>
        /// Selector position in command-grid cells, not pixels.
        /// </summary>
        public Vector2 SelectorBoardLocation
        {
            get
            {
                return new Vector2(m_PieceSelector.BoardPosX, m_PieceSelector.BoardPosY);
            }
        }

        /// <summary>
        /// Raised with each explosion or lightning particle system, which the subscriber then owns
        /// and runs.
        /// </summary>
        public event EventHandler<AddParticleSystemEventArgs> GamePieceExplosionEvent;

        private ContentManager ContentMgr;

        List<CommandPieceControl> m_CommandPieces;
        PieceSelector m_PieceSelector;
        List<GamePieceControl> m_GamePieces;
        GamePieceBoard m_GameBoard;

        Player m_Player;

        /// <summary>
        /// Time left until the longest running piece move ends. Set by GamePieceMoved, counted down
        /// in Update, and read by ActivateSelector.
        /// </summary>
        protected TimeSpan m_BlockActivationWhilePiecesMoving;
        int m_PiecesDestroying;
        
        IGameEngine m_GameEngine;

        /// <summary>
        /// True while a selector move animation runs. It makes MoveSelector ignore input until the
        /// animation finishes.
        /// </summary>
        private bool m_SelectorMoving;
 
        public Vector2 BoardOffset;
        public Vector2 BoardScale;

        private Texture2D m_BoardBackground;
        private List<LabelControl> m_PointLabels;
        private List<ISprite> m_ItemSprites;
        private List<LightningBolt> m_Bolts;
        private SpriteFont m_Font;
        /// <summary>
        /// Holds labels until their delay has passed, then runs the callback that adds each one to
        /// m_PointLabels.
        /// </summary>
        private TimedQueue m_TimedQueue;
    }
}
