/*
 * Turns a parsed Level XML element into a piece factory for one level. LevelConfig reads the
 * element's attributes and its Pieces, PowerUps and optional RenderingInfo children. Level copies
 * that config and refills its two weight tables. CreateNewPiece then draws random values to pick a
 * piece type and, sometimes, an attached power-up. RenderingInfoConfig reads background image ids,
 * using defaults for missing attributes. HelperMethods turns weight keys into enum values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;


using SelbeVan.Common;

namespace Pelrabex
{
    public class Level
    {
        #region Constructors
        /// <summary>
        /// Fallback level: 1500 ms between additions, the default pieces per add, and empty weight
        /// tables until LoadFromConfig fills them.
        /// </summary>
        public Level() : this("Null Level", 1500, Constants.DefaultNumPiecesPerAdd) { }

        public Level(string levelName, int pieceAddDelayMS, int numPiecesPerAdd)
        {
            PieceWeights = new WeightsDictionary();
            PowerUpWeights = new WeightsDictionary();
            LevelName = levelName;
            PieceAddDelayMS = pieceAddDelayMS;
            NumPiecesPerAdd = numPiecesPerAdd;
        }
        #endregion

        #region Properties
        public WeightsDictionary PieceWeights { get; private set; }
        public WeightsDictionary PowerUpWeights { get; private set; }
        public string LevelName { get; private set; }
        public string NextLevelID { get; private set; }
        public int PieceAddDelayMS { get; private set; }
        public int NumPiecesPerAdd { get; private set; }
        public TimeSpan LevelDuration { get; private set; }
        public RenderingInfoConfig RenderingInfo { get; private set; }

        #endregion

        #region Load Methods
        public void LoadLevelFromXML(XElement node)
        {
            LevelConfig config = new LevelConfig();
            config.LoadFromXML(node);
            LoadFromConfig(config);
        }

        /// <summary>
        /// Copies the scalar settings first. It then clears each weight table before reloading it,
        /// so a reused Level keeps no keys from an earlier config. RenderingInfo is null when the
        /// config had no single RenderingInfo element.
        /// </summary>
        public void LoadFromConfig(LevelConfig config)
        {
            LevelName = config.LevelName;
            PieceAddDelayMS = config.PieceAddDelayMS;
            NextLevelID = config.NextLevelResID;
            NumPiecesPerAdd = config.NumPiecesPerAdd;
            LevelDuration = config.LevelDuration;

            PieceWeights.Clear();
            PieceWeights.LoadFromConfig(config.PieceWeightsConfig);
            ItemOnPieceProbability = config.ItemOnPieceProbability;

            PowerUpWeights.Clear();
            PowerUpWeights.LoadFromConfig(config.PowerUpWeightsCofig);

            RenderingInfo = config.RenderingInfo;
        }
        #endregion

        public float ItemOnPieceProbability { get; private set; }
        #region IPieceCreator method
        /// <summary>
        /// Maps a weight-range value to a piece type through the key that PieceWeights returns for
        /// it.
        /// </summary>
        private GamePieceEnum GetRandomPieceType(double val)
        {
            GamePieceEnum pieceType = GamePieceEnum.Stone;
            string pieceKey = PieceWeights.GetKeyFromValue(val);
            pieceType = HelperMethods.PieceEnumFromString(pieceKey);
            return pieceType;
        }

        /// <summary>
        /// Consumes two values from numStream, or three when an item is attached: the piece key,
        /// then the item chance, then the power-up choice. This order matters for any caller that
        /// replays a stream. A key with no '_' gives a StonePiece or a SolidGamePiece. "Red_Blue"
        /// gives a MultiColorGamePiece(Red, Blue). A key with three or more parts throws, and an
        /// unknown name throws from Enum.Parse.
        /// </summary>
        public IGamePiece CreateNewPiece(INumStream numStream)
        {
            IGamePiece piece = null;
            Logs.GameLogic.Verbose("Creating GamePiece.");
            string pieceKey = PieceWeights.GetKeyFromValue(numStream.NextDouble());
            Logs.GameLogic.Info("Created {0} GamePiece.", pieceKey);
            string[] keyParts = pieceKey.Split('_');
            if (keyParts.Length == 1)
            {
                GamePieceEnum pieceType = HelperMethods.PieceEnumFromString(keyParts[0]);
                if (pieceType == GamePieceEnum.Stone)
                {
                    piece = new StonePiece();
                }
                else
                {
                    piece = new SolidGamePiece(pieceType);
                }
            }
            else if (keyParts.Length == 2)
            {
                GamePieceEnum pieceType1 = HelperMethods.PieceEnumFromString(keyParts[0]);
                GamePieceEnum pieceType2 = HelperMethods.PieceEnumFromString(keyParts[1]);
                piece = new MultiColorGamePiece(pieceType1, pieceType2);
            }
            else
            {
                throw new ArgumentException(string.Format("Unknown piece type: {0}", pieceKey));
            }

            Logs.GameLogic.Verbose("Checking to add item to piece..");
            // An item is attached when the draw is at most the level probability. With 0.25, a
            // draw of 0.2 attaches an item and a draw of 0.3 does not.
            if (numStream.NextDouble() <= ItemOnPieceProbability)
            {
                string pieceItem = PowerUpWeights.GetKeyFromValue(numStream.NextDouble());
                // A StonePiece ignores this assignment, so stones keep PowerUpEnum.None.
                piece.AttachedItem = HelperMethods.PowerUpEnumFromString(pieceItem);
                Logs.GameLogic.Info("Piece has {0} attached to it.", piece.AttachedItem);
            }

            return piece;
        }
        #endregion
    }

    public class LevelConfig
    {
        public string LevelName;
        public int PieceAddDelayMS;
        public int NumPiecesPerAdd;
        public TimeSpan LevelDuration;
        public string NextLevelResID;
        public float ItemOnPieceProbability;
        public RenderingInfoConfig RenderingInfo;
        public PieceWeightsConfig PieceWeightsConfig, PowerUpWeightsCofig;
        /// <summary>
        /// Descendants searches the whole subtree. Single() throws unless there is exactly one
        /// Pieces element and exactly one PowerUps element. RenderingInfo is filled only when
        /// exactly one RenderingInfo element exists; otherwise it stays null.
        /// </summary>
        public void LoadFromXML(XElement node)
        {
            LevelName = XmlHelpers.GetRequiredStringAttribute(node, Constants.XML.LevelNameAttr);
            PieceAddDelayMS = XmlHelpers.GetRequiredIntAttribute(node, Constants.XML.AddPieceDelayMSAttr);
            NextLevelResID = XmlHelpers.GetStringAttribute(node, Constants.XML.NextLevelResIDAttr, string.Empty);
            NumPiecesPerAdd = XmlHelpers.GetIntAttribute(node, Constants.XML.NumPiecesPerAddAttr, Constants.DefaultNumPiecesPerAdd);
            // The attribute holds whole seconds, so a value of 30 gives a 30-second level.
            this.LevelDuration = TimeSpan.FromSeconds(XmlHelpers.GetRequiredIntAttribute(node, Constants.XML.TimeTillNextLevelSecAttr));

            XElement pieceWeightsNode = (from e in node.Descendants(Constants.XML.PiecesWeightsElem) select e).Single();
            PieceWeightsConfig = new PieceWeightsConfig();
            PieceWeightsConfig.LoadFromXML(pieceWeightsNode);

            XElement powerUpNode = (from e in node.Descendants(Constants.XML.PowerUpWeightsElem) select e).Single();
            ItemOnPieceProbability = XmlHelpers.GetFloatAttribute(powerUpNode, Constants.XML.ProbabilityPerPieceAttr, 0);

            PowerUpWeightsCofig = new PieceWeightsConfig();
            PowerUpWeightsCofig.LoadFromXML(powerUpNode);

            IEnumerable<XElement> renderingNodes = node.Descendants(Constants.XML.RenderingInfoElem);
            if (renderingNodes.Count() == 1)
            {
                RenderingInfo = new RenderingInfoConfig();
                RenderingInfo.LoadFromXML(renderingNodes.Single());
            }
        }
    }

    public class RenderingInfoConfig
    {
        public string LeftScreenID;
        public string RightScreenID;
        public string LeftScreenFrontID;
        public string RightScreenFrontID;
        public string BGEffectID;
        public void LoadFromXML(XElement node)
        {
            // Exactly one Background descendant is required. Missing image attributes fall back to
            // the named defaults or to an empty string.
            XElement imagesNode = node.Descendants("Background").Single();
            LeftScreenID = XmlHelpers.GetStringAttribute( imagesNode, Constants.XML.LeftImageAttr, "winter_left" );
            RightScreenID = XmlHelpers.GetStringAttribute(imagesNode, Constants.XML.RightImageAttr, "winter_right");
            LeftScreenFrontID = XmlHelpers.GetStringAttribute(imagesNode, Constants.XML.LeftFrontImageAttr, string.Empty);
            RightScreenFrontID = XmlHelpers.GetStringAttribute(imagesNode, Constants.XML.RightFrontImageAttr, string.Empty);
            BGEffectID = XmlHelpers.GetStringAttribute(imagesNode, Constants.XML.BackgroundEffectAttr, "snow_effect1");
        }
    }

    public class HelperMethods
    {
        /// <summary>
        /// Enum.Parse with ignoreCase set to true, so "red" and "Red" give the same value. An
        /// unknown name throws ArgumentException.
        /// </summary>
        public static GamePieceEnum PieceEnumFromString(string pieceStr)
        {
            return (GamePieceEnum)Enum.Parse(typeof(GamePieceEnum), pieceStr, true);
        }

        public static PowerUpEnum PowerUpEnumFromString(string powerUpStr)
        {
            return (PowerUpEnum)Enum.Parse(typeof(PowerUpEnum), powerUpStr, true);
        }
    }
}
