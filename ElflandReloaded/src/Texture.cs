/*
 * Loads every creature, terrain and button texture through the game's content manager into lists
 * indexed by enum ordinal, and hands them out by enum value or raw int. The enum order is the
 * contract: LoadContent walks each enum from zero up to its Size member and builds each asset path
 * from the member's name, so list position i holds the asset named after member i. Creature
 * textures also get a CPU-side copy of their pixels, kept in a parallel list at the same index.
 * The static constructor only creates empty lists, so LoadContent must run before any getter. Each
 * asset loaded bumps a shared counter under Global.splashLock for the loading screen.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ElflandReloaded
{
    /// <summary>
    /// Static holder with no instances; all of its state is the four lists below, created empty by
    /// the static constructor and filled by LoadContent.
    /// </summary>
    public static class Texture
    {
        /// <summary>
        /// Each member's name is also the asset name under Textures\Buttons, and its ordinal is its
        /// index in buttonList, so renaming a member changes which asset loads and reordering
        /// changes where it lands.
        /// </summary>
        public enum ButtonImage
        {
            Back,
            ButtonA,
            ButtonB,
            ButtonX,
            ButtonY,
            DPad,
            LeftShoulder,
            LeftThumbstick,
            LeftTrigger,
            RightShoulder,
            RightThumbstick,
            RightTrigger,
            Start,

            /// <summary>
            /// Not an image: it sits last so its value equals the number of members above it, and
            /// it serves as loop bound and list capacity; new members must go above it.
            /// </summary>
            Size
        }

        /// <summary>
        /// Each member's name is the asset name under Textures\Terrain and its ordinal is its index
        /// in terrainList. Numbered runs have consecutive ordinals, so adding a frame number to the
        /// first member's int value gives a later frame, e.g. (int)Water0 + 2 equals (int)Water2.
        /// </summary>
        public enum TerrainImage
        {
            Wall,
            Sky,
            Sun0,
            Sun1,
            Sun2,
            Sun3,
            CloudMiddle,
            CloudLeft,
            CloudRight,
            Ground,
            Grass,
            GrandElfSignMiddle,
            GrandElfSignLeft,
            GrandElfSignRight,
            Flower,
            Gate0,
            Gate1,
            Gate2,
            Gate3,
            GateNoGrass,
            GateGrass,
            TreeRepeat,
            TreeGrass,
            TreeHalfRight,
            TreeHalfLeft,
            TreeHalfRightOfLeaves,
            TreeHalfLeftOfLeaves,
            TreeHalfRightOfLeavesSky,
            TreeHalfLeftOfLeavesSky,
            TreeStartBranchLeft,
            TreeStartBranchRight,
            TreeBaseHalfRight,
            TreeBaseHalfLeft,
            TreeTopHalfRight,
            TreeTopHalfLeft,
            TreeCornerRight,
            TreeCornerLeft,
            TreeCornerTop,
            TreeBranch,
            Leaves,
            LeavesSmallBottom,
            LeavesSmallBottomLeft,
            LeavesSmallLeft,
            LeavesSmallTopLeft,
            LeavesSmallTop,
            LeavesSmallTopRight,
            LeavesSmallRight,
            LeavesSmallBottomRight,
            GateOpenNoGrass,
            GateOpenGrass,
            Hill,
            HillTopBorder,
            HillTopRightBorder,
            HillRightBorder,
            HillBottomRightBorder,
            HillBottomBorder,
            HillBottomLeftBorder,
            HillLeftBorder,
            HillTopLeftBorder,
            HillHalfLeftBorder,
            HillHalfRightBorder,
            HillSlantUpRight0,
            HillSlantUpRight1,
            HillSlantUpRight2,
            HillSlantUpRight3,
            HillSlantUpLeft3,
            HillSlantUpLeft2,
            HillSlantUpLeft1,
            HillSlantUpLeft0,
            Water0,
            Water1,
            Water2,
            Water3,
            WaterSky0,
            WaterSky1,
            WaterSky2,
            WaterSky3,
            WaterDungeon0,
            WaterDungeon1,
            WaterDungeon2,
            WaterDungeon3,
            SignPost,
            GorgimerSignMiddle,
            GorgimerSignLeft,
            GorgimerSignRight,
            NotWelcomeSignMiddle,
            NotWelcomeSignLeft,
            NotWelcomeSignRight,
            SpikesCave,
            SpikesDungeon,
            Cave,
            TransitionUp,
            TransitionMiddle,
            TransitionDown,
            Dungeon,
            BridgeDungeon,
            BridgeWall,
            BridgeSky,
            StepUp,
            StepDown,
            Ladder,
            Torch0,
            Torch1,
            Torch2,
            Cauldron0,
            Cauldron1,
            Cauldron2,
            Picture,
            WhiteDoor,
            PurpleDoor,
            RedBeacon0,
            RedBeacon1,
            RedBeacon2,
            RedBeacon3,
            BlueBeacon0,
            BlueBeacon1,
            BlueBeacon2,
            BlueBeacon3,
            BombWall,
            BlueField0,
            BlueField1,
            BlueField2,
            BlueField3,
            Column,
            CyanField0,
            CyanField1,
            CyanField2,
            CyanField3,
            GreenField0,
            GreenField1,
            GreenField2,
            GreenField3,
            GreyField0,
            GreyField1,
            GreyField2,
            GreyField3,
            StripedDoor0,
            StripedDoor1,
            StripedDoor2,
            StripedDoor3,
            Hint0,
            Hint1,
            Hint2,
            Hint3,
            SaveGameSignMiddle,
            SaveGameSignLeft,
            SaveGameSignRight,
            BombBerryDungeon,
            SeekBerryDungeon,
            SeekBerrySky,
            SeekBerryCave,
            FlashBerryDungeon,
            FlashBerrySky,
            FlashBerryCave,
            FlashBerryLeaves,
            BigBerryDungeon,
            BigBerrySky,
            BigBerryCave,
            BigBerryLeaves,
            Gem0Dungeon,
            Gem1Dungeon,
            Gem2Dungeon,
            Gem3Dungeon,
            Gem0Sky,
            Gem1Sky,
            Gem2Sky,
            Gem3Sky,
            Gem0Cave,
            Gem1Cave,
            Gem2Cave,
            Gem3Cave,
            Gem0Leaves,
            Gem1Leaves,
            Gem2Leaves,
            Gem3Leaves,
            CherryDungeon,
            CherrySky,
            CherryCave,
            CherryLeaves,
            GrapeDungeon,
            GrapeSky,
            GrapeCave,
            WhiteKeyDungeon,
            PurpleKeyDungeon,
            PurplePotion0Dungeon,
            PurplePotion1Dungeon,
            PurplePotion2Dungeon,
            RedPotion0Dungeon,
            RedPotion1Dungeon,
            RedPotion2Dungeon,
            GreenPotion0Dungeon,
            GreenPotion1Dungeon,
            GreenPotion2Dungeon,
            CheeseDungeon,
            RopeWater0,
            RopeWater1,
            RopeWater2,
            RopeWater3,
            BoardDungeon,
            DeflatedBalloonDungeon,
            GreenHemisphere0Dungeon,
            CyanHemisphere0Dungeon,
            RedHemisphere0Dungeon,
            PurpleHemisphere0Dungeon,
            BlueHemisphere0Dungeon,

            /// <summary>
            /// Member count of TerrainImage; bounds the terrain loading loop and sets terrainList's
            /// capacity, so new terrain members must go above it.
            /// </summary>
            Size
        }

        /// <summary>
        /// Each member's name is the asset name under Textures\Creatures and its ordinal is its
        /// index in creatureList and creaturePixels; unlike the other enums, Font members are not
        /// loaded (see LoadContent).
        /// </summary>
        public enum CreatureImage
        {
            TurtleLeft0,
            TurtleLeft1,
            TurtleLeft2,
            TurtleRight0,
            TurtleRight1,
            TurtleRight2,
            PurpleEaterLeft0,
            PurpleEaterLeft1,
            PurpleEaterLeft2,
            PurpleEaterLeft3,
            PurpleEaterLeft4,
            PurpleEaterRight0,
            PurpleEaterRight1,
            PurpleEaterRight2,
            PurpleEaterRight3,
            PurpleEaterRight4,
            /// <summary>
            /// Each elf variant here, and the two Small elf variants further down, uses the same
            /// 18-member layout: Left0 to Left4, FireLeft, DuckLeft, JumpLeft, JumpFireLeft, then
            /// the same nine for Right. So MaleElfRight0 minus MaleElfLeft0 is 9, and
            /// FemaleElfLeft0 minus MaleElfLeft0 is 18.
            /// </summary>
            MaleElfLeft0,
            MaleElfLeft1,
            MaleElfLeft2,
            MaleElfLeft3,
            MaleElfLeft4,
            MaleElfFireLeft,
            MaleElfDuckLeft,
            MaleElfJumpLeft,
            MaleElfJumpFireLeft,
            MaleElfRight0,
            MaleElfRight1,
            MaleElfRight2,
            MaleElfRight3,
            MaleElfRight4,
            MaleElfFireRight,
            MaleElfDuckRight,
            MaleElfJumpRight,
            MaleElfJumpFireRight,
            FemaleElfLeft0,
            FemaleElfLeft1,
            FemaleElfLeft2,
            FemaleElfLeft3,
            FemaleElfLeft4,
            FemaleElfFireLeft,
            FemaleElfDuckLeft,
            FemaleElfJumpLeft,
            FemaleElfJumpFireLeft,
            FemaleElfRight0,
            FemaleElfRight1,
            FemaleElfRight2,
            FemaleElfRight3,
            FemaleElfRight4,
            FemaleElfFireRight,
            FemaleElfDuckRight,
            FemaleElfJumpRight,
            FemaleElfJumpFireRight,
            ElfieLeft0,
            ElfieLeft1,
            ElfieLeft2,
            ElfieLeft3,
            ElfieLeft4,
            ElfieFireLeft,
            ElfieDuckLeft,
            ElfieJumpLeft,
            ElfieJumpFireLeft,
            ElfieRight0,
            ElfieRight1,
            ElfieRight2,
            ElfieRight3,
            ElfieRight4,
            ElfieFireRight,
            ElfieDuckRight,
            ElfieJumpRight,
            ElfieJumpFireRight,
            ElfitaLeft0,
            ElfitaLeft1,
            ElfitaLeft2,
            ElfitaLeft3,
            ElfitaLeft4,
            ElfitaFireLeft,
            ElfitaDuckLeft,
            ElfitaJumpLeft,
            ElfitaJumpFireLeft,
            ElfitaRight0,
            ElfitaRight1,
            ElfitaRight2,
            ElfitaRight3,
            ElfitaRight4,
            ElfitaFireRight,
            ElfitaDuckRight,
            ElfitaJumpRight,
            ElfitaJumpFireRight,
            GrandElfLeft0,
            GrandElfLeft1,
            GrandElfLeft2,
            GrandElfLeft3,
            GrandElfLeft4,
            GrandElfFireLeft,
            GrandElfDuckLeft,
            GrandElfJumpLeft,
            GrandElfJumpFireLeft,
            GrandElfRight0,
            GrandElfRight1,
            GrandElfRight2,
            GrandElfRight3,
            GrandElfRight4,
            GrandElfFireRight,
            GrandElfDuckRight,
            GrandElfJumpRight,
            GrandElfJumpFireRight,
            ArmoredElfLeft0,
            ArmoredElfLeft1,
            ArmoredElfLeft2,
            ArmoredElfLeft3,
            ArmoredElfLeft4,
            ArmoredElfFireLeft,
            ArmoredElfDuckLeft,
            ArmoredElfJumpLeft,
            ArmoredElfJumpFireLeft,
            ArmoredElfRight0,
            ArmoredElfRight1,
            ArmoredElfRight2,
            ArmoredElfRight3,
            ArmoredElfRight4,
            ArmoredElfFireRight,
            ArmoredElfDuckRight,
            ArmoredElfJumpRight,
            ArmoredElfJumpFireRight,
            BirdLeft0,
            BirdLeft1,
            BirdLeft2,
            BirdLeft3,
            BirdLeft4,
            BirdRight0,
            BirdRight1,
            BirdRight2,
            BirdRight3,
            BirdRight4,
            BombBerry0,
            BombBerry1,
            BombBerry2,
            BombBerry3,
            BombBerry4,
            BombBerry5,
            BombBerry6,
            BombBerry7,
            SeekBerry0,
            SeekBerry1,
            SeekBerry2,
            SeekBerry3,
            SeekBerry4,
            SeekBerry5,
            SeekBerry6,
            SeekBerry7,
            FlashBerry0,
            FlashBerry1,
            FlashBerry2,
            FlashBerry3,
            FlashBerry4,
            FlashBerry5,
            FlashBerry6,
            FlashBerry7,
            BigBerry,
            Gem0,
            Gem1,
            Gem2,
            Gem3,
            CloudLeft0,
            CloudLeft1,
            CloudLeft2,
            CloudRight0,
            CloudRight1,
            CloudRight2,
            SmallBlueExplosion0,
            SmallBlueExplosion1,
            SmallBlueExplosion2,
            BlueExplosion0,
            BlueExplosion1,
            BlueExplosion2,
            RedExplosion0,
            RedExplosion1,
            RedExplosion2,
            Poof0,
            Poof1,
            Poof2,
            Poof3,
            Poof4,
            Poof5,
            Poof6,
            Poof7,
            Poof8,
            Cherry,
            Grape,
            SpringLeft0,
            SpringLeft1,
            SpringLeft2,
            SpringJumpLeft,
            SpringRight0,
            SpringRight1,
            SpringRight2,
            SpringJumpRight,
            Bubble0,
            Bubble1,
            SmallMaleElfLeft0,
            SmallMaleElfLeft1,
            SmallMaleElfLeft2,
            SmallMaleElfLeft3,
            SmallMaleElfLeft4,
            SmallMaleElfFireLeft,
            SmallMaleElfDuckLeft,
            SmallMaleElfJumpLeft,
            SmallMaleElfJumpFireLeft,
            SmallMaleElfRight0,
            SmallMaleElfRight1,
            SmallMaleElfRight2,
            SmallMaleElfRight3,
            SmallMaleElfRight4,
            SmallMaleElfFireRight,
            SmallMaleElfDuckRight,
            SmallMaleElfJumpRight,
            SmallMaleElfJumpFireRight,
            SmallFemaleElfLeft0,
            SmallFemaleElfLeft1,
            SmallFemaleElfLeft2,
            SmallFemaleElfLeft3,
            SmallFemaleElfLeft4,
            SmallFemaleElfFireLeft,
            SmallFemaleElfDuckLeft,
            SmallFemaleElfJumpLeft,
            SmallFemaleElfJumpFireLeft,
            SmallFemaleElfRight0,
            SmallFemaleElfRight1,
            SmallFemaleElfRight2,
            SmallFemaleElfRight3,
            SmallFemaleElfRight4,
            SmallFemaleElfFireRight,
            SmallFemaleElfDuckRight,
            SmallFemaleElfJumpRight,
            SmallFemaleElfJumpFireRight,
            SnakeLeft0,
            SnakeLeft1,
            SnakeLeft2,
            SnakeRight0,
            SnakeRight1,
            SnakeRight2,
            SquidLeft0,
            SquidLeft1,
            SquidLeft2,
            SquidRight0,
            SquidRight1,
            SquidRight2,
            Sploosh0,
            Sploosh1,
            Sploosh2,
            Sploosh3,
            Sploosh4,
            Sploosh5,
            Elfland0,
            Elfland1,
            Elfland2,
            Elfland3,
            Elfland4,
            Elfland5,
            Elfland6,
            Elfland7,
            Elfland8,
            Elfland9,
            Elfland10,
            Elfland11,
            HumanLeft0,
            HumanLeft1,
            HumanLeft2,
            HumanLeft3,
            HumanLeft4,
            HumanRight0,
            HumanRight1,
            HumanRight2,
            HumanRight3,
            HumanRight4,
            Gorgimer0,
            Gorgimer1,
            Gorgimer2,
            Gorgimer3,
            Teleport0,
            Teleport1,
            Teleport2,
            BrownMouseLeft0,
            BrownMouseLeft1,
            BrownMouseLeft2,
            BrownMouseRight0,
            BrownMouseRight1,
            BrownMouseRight2,
            MouseLeft0,
            MouseLeft1,
            MouseLeft2,
            MouseRight0,
            MouseRight1,
            MouseRight2,
            BatLeft0,
            BatLeft1,
            BatLeft2,
            BatLeft3,
            BatLeft4,
            BatRight0,
            BatRight1,
            BatRight2,
            BatRight3,
            BatRight4,
            WhiteKey,
            PurpleKey,
            PurplePotion0,
            PurplePotion1,
            PurplePotion2,
            GreenPotion0,
            GreenPotion1,
            GreenPotion2,
            RedPotion0,
            RedPotion1,
            RedPotion2,
            Cheese,
            Rope,
            Board0,
            Board1,
            DeflatedBalloon,
            Balloon0,
            Balloon1,
            VerticalRopeLeft0,
            VerticalRopeLeft1,
            VerticalRopeLeft2,
            VerticalRopeRight0,
            VerticalRopeRight1,
            VerticalRopeRight2,
            Platform0,
            Platform1,
            Armor,
            GreenHemisphere0,
            GreenHemisphere1,
            GreenHemisphere2,
            GreenHemisphere3,
            CyanHemisphere0,
            CyanHemisphere1,
            CyanHemisphere2,
            CyanHemisphere3,
            RedHemisphere0,
            RedHemisphere1,
            RedHemisphere2,
            RedHemisphere3,
            PurpleHemisphere0,
            PurpleHemisphere1,
            PurpleHemisphere2,
            PurpleHemisphere3,
            BlueHemisphere0,
            BlueHemisphere1,
            BlueHemisphere2,
            BlueHemisphere3,
            GreenHemisphereOff0,
            GreenHemisphereOff1,
            GreenHemisphereOff2,
            CyanHemisphereOff0,
            CyanHemisphereOff1,
            CyanHemisphereOff2,
            RedHemisphereOff0,
            RedHemisphereOff1,
            RedHemisphereOff2,
            PurpleHemisphereOff0,
            PurpleHemisphereOff1,
            PurpleHemisphereOff2,
            BlueHemisphereOff0,
            BlueHemisphereOff1,
            BlueHemisphereOff2,
            MonsterEyeLeft0,
            MonsterEyeLeft1,
            MonsterEyeLeft2,
            MonsterEyeLeft3,
            MonsterEyeLeft4,
            MonsterEyeRight0,
            MonsterEyeRight1,
            MonsterEyeRight2,
            MonsterEyeRight3,
            MonsterEyeRight4,
            MonsterShot0,
            MonsterShot1,
            MonsterShot2,
            MonsterShot3,
            MonsterShot4,
            MonsterShot5,
            MonsterShot6,
            MonsterShot7,
            MonsterSpike0,
            MonsterSpike1,
            MonsterSpike2,
            MonsterSpike3,
            MonsterSpike4,
            MonsterSpike5,
            MonsterSpike6,
            MonsterSpike7,
            MonsterLeft0,
            MonsterLeft1,
            MonsterLeft2,
            MonsterLeft3,
            MonsterLeft4,
            MonsterRight0,
            MonsterRight1,
            MonsterRight2,
            MonsterRight3,
            MonsterRight4,
            Crystal0,
            Crystal1,
            Crystal2,
            Crystal3,
            Crystal4,
            Crystal5,
            /// <summary>
            /// From here through FontTwiddle the members follow the printable ASCII characters in
            /// order, starting at the space, so (int)FontSpace + (c - ' ') gives the member for a
            /// printable character c. All of these get null in both creature lists, because
            /// LoadContent loads no member whose name starts with Font except FontCopyright.
            /// </summary>
            FontSpace,
            FontExclamationPoint,
            FontDoubleQuote,
            FontNumberSign,
            FontDollarSign,
            FontPercent,
            FontAmpersand,
            FontQuote,
            FontOpenParen,
            FontCloseParen,
            FontMultiply,
            FontAdd,
            FontComma,
            FontSubtract,
            FontPeriod,
            FontDivide,
            Font0,
            Font1,
            Font2,
            Font3,
            Font4,
            Font5,
            Font6,
            Font7,
            Font8,
            Font9,
            FontColon,
            FontSemiColon,
            FontLessThan,
            FontEquals,
            FontGreaterThan,
            FontQuestionMark,
            FontAt,
            FontA,
            FontB,
            FontC,
            FontD,
            FontE,
            FontF,
            FontG,
            FontH,
            FontI,
            FontJ,
            FontK,
            FontL,
            FontM,
            FontN,
            FontO,
            FontP,
            FontQ,
            FontR,
            FontS,
            FontT,
            FontU,
            FontV,
            FontW,
            FontX,
            FontY,
            FontZ,
            FontOpenBracket,
            FontBackSlash,
            FontCloseBracket,
            FontCaret,
            FontUnderline,
            FontOpenQuote,
            FontLowerA,
            FontLowerB,
            FontLowerC,
            FontLowerD,
            FontLowerE,
            FontLowerF,
            FontLowerG,
            FontLowerH,
            FontLowerI,
            FontLowerJ,
            FontLowerK,
            FontLowerL,
            FontLowerM,
            FontLowerN,
            FontLowerO,
            FontLowerP,
            FontLowerQ,
            FontLowerR,
            FontLowerS,
            FontLowerT,
            FontLowerU,
            FontLowerV,
            FontLowerW,
            FontLowerX,
            FontLowerY,
            FontLowerZ,
            FontOpenBrace,
            FontVerticalBar,
            FontCloseBrace,
            FontTwiddle,
            /// <summary>
            /// The only member with the Font prefix that is loaded; LoadContent tests for this
            /// exact name.
            /// </summary>
            FontCopyright,
            Wood,
            WoodFrameUp,
            WoodFrameUpRight,
            WoodFrameRight,
            WoodFrameDownRight,
            WoodFrameDown,
            WoodFrameDownLeft,
            WoodFrameLeft,
            WoodFrameUpLeft,
            ArrowRight,
            ArrowLeft,
            /// <summary>
            /// Consecutive ordinals, so (int)Number0 + d gives the member for digit d; for example,
            /// Number0 + 7 is Number7.
            /// </summary>
            Number0,
            Number1,
            Number2,
            Number3,
            Number4,
            Number5,
            Number6,
            Number7,
            Number8,
            Number9,
            HealthFull,
            HealthHalf,
            HealthEmpty,
            HealthOneFull,
            HealthOneEmpty,
            Cheat,
            Life,
            Score,

            /// <summary>
            /// Member count of CreatureImage; the Font members are counted too, because they keep
            /// their slots as null entries.
            /// </summary>
            Size
        }

        // List of creature graphics, filled by LoadContent.
        private static List<Texture2D> creatureList;  
        /// <summary>
        /// CPU-side copy of each creature texture's texels, one Color per texel in row-major order,
        /// at the same index as creatureList; the entry is null wherever the texture is null.
        /// </summary>
        private static List<Color[]> creaturePixels;  

        // List of terrain graphics, filled by LoadContent.
        private static List<Texture2D> terrainList;  

        // List of button graphics.
        private static List<Texture2D> buttonList;  

        /// <summary>
        /// Constructor; prepares lists for textures.
        /// </summary>
        static Texture()
        {
            // Capacities come from the Size members, so the Add calls in LoadContent fill the
            // lists without growing them. Until LoadContent runs each list has Count 0, and any
            // getter call throws ArgumentOutOfRangeException.
            creatureList = new List<Texture2D>((int)CreatureImage.Size);
            creaturePixels = new List<Color[]>((int)CreatureImage.Size);
            terrainList = new List<Texture2D>((int)TerrainImage.Size);
            buttonList = new List<Texture2D>((int)ButtonImage.Size);
        }

        /// <summary>
        /// Loads all textures and updates loading screen.
        /// </summary>
        public static void LoadContent()
        {
            int i;
            string name;

            // i walks every CreatureImage ordinal, and every pass adds exactly one entry, so
            // creatureList[i] always matches member i.
            for(i = 0; i < (int)CreatureImage.Size; i++)
            {
                // The member name is also the file name of the asset.
                name = ((CreatureImage)i).ToString(CultureInfo.InvariantCulture);
                // Worked cases: FontA passes both tests and gets a null slot; FontCopyright fails
                // the first test and is loaded; Wood fails the prefix test and is loaded.
                if((name != "FontCopyright") && name.StartsWith("Font"))
                {
                    // A placeholder, not a skip: without it every later entry would shift down one
                    // slot and the getters would return the wrong texture.
                    creatureList.Add(null);
                }
                else
                {
                    // For i equal to (int)CreatureImage.Wood this requests
                    // "Textures\Creatures\Wood". If the asset is missing the content manager
                    // throws, and the exception leaves LoadContent, so none of the later loops
                    // run.
                    creatureList.Add(ElflandReloaded.Instance.Content.Load<Texture2D>("Textures\\Creatures\\" + ((CreatureImage)i).ToString(CultureInfo.InvariantCulture)));
                    // The lock serializes this increment with any other code that locks
                    // Global.splashLock to read or change the counter. Only real loads are
                    // counted, never the null placeholders.
                    lock(Global.splashLock)
                    {
                        Global.splashLoadCount++;
                    }
                }
            }

            // The bound is creatureList.Count, not the enum, so the pixel list mirrors
            // creatureList entry for entry, nulls included; this pass must follow the one above.
            for(i = 0; i < creatureList.Count; i++)
            {
                if(creatureList[i] == null)
                {
                    // Keeps index alignment with creatureList; callers get null pixels for the
                    // unloaded Font entries.
                    creaturePixels.Add(null);
                }
                else
                {
                    // One Color per texel; for example, a 16 by 16 texture gets a 256-entry array.
                    creaturePixels.Add(new Color[creatureList[i].Width * creatureList[i].Height]);
                    // Copies the texture's texels into the array row by row, so the texel at (x,
                    // y) sits at y * Width + x. GetCreaturePixels hands out this array.
                    creatureList[i].GetData<Color>(creaturePixels[i]);
                }
            }

            // Terrain has no placeholders: every member below Size is loaded, so terrainList[i] is
            // always member i.
            for(i = 0; i < (int)TerrainImage.Size; i++)
            {
                // For i equal to (int)TerrainImage.Wall this requests "Textures\Terrain\Wall"; a
                // missing asset throws and stops the button loop below from running.
                terrainList.Add(ElflandReloaded.Instance.Content.Load<Texture2D>("Textures\\Terrain\\" + ((TerrainImage)i).ToString(CultureInfo.InvariantCulture)));
                // Terrain loads count toward the same splash counter as creature loads, under the
                // same lock.
                lock(Global.splashLock)
                {
                    Global.splashLoadCount++;
                }
            }

            // Same pattern as terrain: one real load per ButtonImage member, no placeholders, in
            // enum order.
            for(i = 0; i < (int)ButtonImage.Size; i++)
            {
                // For i equal to (int)ButtonImage.Start this requests "Textures\Buttons\Start".
                buttonList.Add(ElflandReloaded.Instance.Content.Load<Texture2D>("Textures\\Buttons\\" + ((ButtonImage)i).ToString(CultureInfo.InvariantCulture)));
                lock(Global.splashLock)
                {
                    Global.splashLoadCount++;
                }
            }
        }

        /// <summary>
        /// Plain list lookup with no checks: it returns null for Font members other than
        /// FontCopyright, and it throws ArgumentOutOfRangeException for Size or before LoadContent
        /// has run.
        /// </summary>
        public static Texture2D GetCreature(CreatureImage index)
        {
            return creatureList[(int)index];
        }

        /// <summary>
        /// Raw-ordinal overload: any int from 0 to CreatureImage.Size minus one is valid, so an
        /// index computed from an offset, such as (int)FontSpace + offset, works without a cast
        /// back to the enum.
        /// </summary>
        public static Texture2D GetCreature(int index)
        {
            return creatureList[index];
        }

        /// <summary>
        /// Returns the stored array itself, so writing into it changes what every later caller
        /// receives. The result is null for unloaded Font entries.
        /// </summary>
        public static Color[] GetCreaturePixels(CreatureImage index)
        {
            return creaturePixels[(int)index];
        }

        /// <summary>
        /// Raw-ordinal overload with the same bounds and null cases as the enum version.
        /// </summary>
        public static Color[] GetCreaturePixels(int index)
        {
            return creaturePixels[index];
        }

        /// <summary>
        /// Every TerrainImage member below Size has a loaded texture, so this never returns null
        /// once LoadContent has finished.
        /// </summary>
        public static Texture2D GetTerrain(TerrainImage index)
        {
            return terrainList[(int)index];
        }

        /// <summary>
        /// Raw-ordinal overload: valid for 0 to TerrainImage.Size minus one, which suits indices
        /// built from a base member plus a frame number.
        /// </summary>
        public static Texture2D GetTerrain(int index)
        {
            return terrainList[index];
        }

        /// <summary>
        /// Direct lookup by ordinal into buttonList; it throws if LoadContent has not run.
        /// </summary>
        public static Texture2D GetButton(ButtonImage index)
        {
            return buttonList[(int)index];
        }

        /// <summary>
        /// Raw-ordinal overload: valid for 0 to ButtonImage.Size minus one.
        /// </summary>
        public static Texture2D GetButton(int index)
        {
            return buttonList[index];
        }
    }
}
