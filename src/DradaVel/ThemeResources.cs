/*
 * Exposes styling values for a WPF application as static members of nested static classes, so
 * callers read them without creating a ThemeResources instance. Brushes and image sources are not
 * stored here: each read looks up a key in Application.Current.Resources, so the result follows
 * whatever dictionary content is loaded at that moment, and it is null when no Application exists.
 * Image lookups treat the dictionary value as a URI string and build a BitmapImage from it, while
 * brush lookups use the value directly when it is a Brush. Font sizes and thicknesses are fixed
 * numbers, and fonts and cursors are loaded from pack URIs inside the application's own resources.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using static GalriVan.StreamUtils;

namespace DradaVel
{
    /// <summary>
    /// This class provides access to styling constants such as Brushes, Thicknesses, FontSizes, FontFamilies,
    /// ImagesSources, Cursors.
    /// </summary>
    public class ThemeResources
	{
        /// <summary>
        /// An instantiable nested class whose only member is the empty constructor below, so an
        /// instance carries no data and reaches nothing else in this file.
        /// </summary>
        public class Media
        {
            #region Constructors

            public Media()
            {
            }

            #endregion
        }

        /// <summary>
        /// Does no work. Every value in this class is reached through the static nested classes, so
        /// no instance is needed to read any of them.
        /// </summary>
        public ThemeResources()
        {
        }

        /// <summary>
        /// Every property except TransparentBrush and BlackBrush passes a fixed key to GetBrush.
        /// Because they are expression-bodied, the lookup runs again on each read instead of once,
        /// so a brush swapped in the application dictionary is seen on the next read without any
        /// reset here.
        /// </summary>
        public static class Brushes
        {
            #region Brushes
            /// <summary>
            /// This is a field, not a property. One SolidColorBrush is created when the class is
            /// first initialized, and that same instance goes to every reader. BlackBrush below
            /// instead builds a fresh brush on each read. No resource dictionary is involved, so
            /// this is non-null even with no running Application, unless code assigns to the field,
            /// which is public and writable.
            /// </summary>
            public static Brush TransparentBrush = new SolidColorBrush(Colors.Transparent);
            /// <summary>
            /// Looks up the key bName. Like the numbered properties below, it yields null when that
            /// key is missing or its value is not a Brush.
            /// </summary>
            public static Brush ResourceBrush150 => GetBrush("bName");

            /// <summary>
            /// The numbered properties from here to ResourceBrush149 differ only in the key they
            /// pass. The number in a property name is not part of its key, apart from
            /// ResourceBrush086, so the only way to know which entry a number reads is this list.
            /// Renaming a key in the dictionary without changing it here makes the property quietly
            /// return null rather than fail.
            /// </summary>
            public static Brush ResourceBrush001 => GetBrush("AjusticeCleanUpButtonBackgroundBrush");
            public static Brush ResourceBrush002 => GetBrush("BjusticeCleanUpButtonBackgroundBrush_v2");
            public static Brush ResourceBrush003 => GetBrush("CkeylimeCleanUpButtonBackgroundBrush");
            public static Brush ResourceBrush004 => GetBrush("CkeylimeCleanUpButtonForegroundBrush");
            /// <summary>
            /// This line and the two after it use keys that share one stem and differ by a
            /// mouse-down, an enabled mouse-over and a plain suffix. A template that switches
            /// between them needs all three entries defined, or the missing state renders with a
            /// null brush.
            /// </summary>
            public static Brush ResourceBrush005 => GetBrush("CpebbletideSplitDateButtonBackgroundMouseDownBrush");
            public static Brush ResourceBrush006 => GetBrush("CpebbletideSplitDateButtonBackgroundIsEnabledMouseOverBrush");
            public static Brush ResourceBrush007 => GetBrush("CpebbletideSplitDateButtonBackgroundBrush");
            public static Brush ResourceBrush008 => GetBrush("CpebbletideVerticalplacedButtonBackgroundBrush");
            public static Brush ResourceBrush009 => GetBrush("CpebbletideVerticalplacedButtonBorderBrush");
            public static Brush ResourceBrush010 => GetBrush("CpebbletideVerticalplacedButtonForegroundBrush");
            /// <summary>
            /// Same three-suffix pattern as ResourceBrush005 to 007, on a different stem, in the
            /// same order.
            /// </summary>
            public static Brush ResourceBrush011 => GetBrush("CpebbletideSplitOptionButtonBackgroundMouseDownBrush");
            public static Brush ResourceBrush012 => GetBrush("CpebbletideSplitOptionButtonBackgroundIsEnabledMouseOverBrush");
            public static Brush ResourceBrush013 => GetBrush("CpebbletideSplitOptionButtonBackgroundBrush");
            public static Brush ResourceBrush014 => GetBrush("DigitalBlueGenericButtonBorderBrush");
            public static Brush ResourceBrush015 => GetBrush("DirtyDanceDraggableFrameBackgroundBrush_v2");
            /// <summary>
            /// Keys ending in _v2 or V2 are entries distinct from any similarly named key without
            /// the suffix. The dictionary must define the exact spelling used here, suffix
            /// included, or the lookup returns null.
            /// </summary>
            public static Brush ResourceBrush016 => GetBrush("DirtyDanceDraggableFrameTitlebarBorderBrush");
            public static Brush ResourceBrush017 => GetBrush("DirtyDanceDraggableFrameTitlebarBackgroundBrush_v2");
            public static Brush ResourceBrush018 => GetBrush("DirtyDanceDraggableFrameTitlebarForegroundBrush_v2");
            public static Brush ResourceBrush019 => GetBrush("HamDraggableFrameBackgroundBrush");
            public static Brush ResourceBrush020 => GetBrush("IceCubeCleanUpButtonBackgroundBrush");
            public static Brush ResourceBrush021 => GetBrush("IceCubeQueryDisplayDataGridBackgroundBrush");
            public static Brush ResourceBrush022 => GetBrush("LemonadeStandHeaderFooterBackgroundBrush");
            public static Brush ResourceBrush023 => GetBrush("LemonadeStandInputBorderBrush");
            public static Brush ResourceBrush024 => GetBrush("LemonadeStandInputForegroundBrush");
            public static Brush ResourceBrush025 => GetBrush("LargeCorporateCleanUpButtonMouseDownOuterBorderBrush");
            public static Brush ResourceBrush026 => GetBrush("LargeCorporateCleanUpButtonMouseDownInnerBorderBrush");
            public static Brush ResourceBrush027 => GetBrush("MangoItBrightPanelBackgroundBrush");
            public static Brush ResourceBrush028 => GetBrush("MangoItDarkPanelBackgroundBrush");
            public static Brush ResourceBrush029 => GetBrush("MallardCleanUpButtonBackgroundBrush");
            public static Brush ResourceBrush030 => GetBrush("MallardDropShadowBrightPanelBackgroundBrush");
            public static Brush ResourceBrush031 => GetBrush("MallardDarkPanelBackgroundBrush");
            public static Brush ResourceBrush032 => GetBrush("MallardDarkPanelMouseOverBackgroundBrush");
            public static Brush ResourceBrush033 => GetBrush("NocturnalDarkPanelBackgroundBrush");
            public static Brush ResourceBrush034 => GetBrush("NocturnalDarkCleanUpButtonBorderBrush");
            public static Brush ResourceBrush035 => GetBrush("NocturnalDarkCleanUpButtonMouseOverBackgroundBrush");
            public static Brush ResourceBrush036 => GetBrush("NocturnalDarkPanelDisabledBackgroundBrush");
            public static Brush ResourceBrush037 => GetBrush("MallardDarkPanelForegroundBrush");
            public static Brush ResourceBrush038 => GetBrush("PeriwinkleCleanUpButtonBackgroundBrush");
            public static Brush ResourceBrush039 => GetBrush("PeriwinklePriceUpBackgroundBrush");
            public static Brush ResourceBrush040 => GetBrush("PeriwinklePriceDownBackgroundBrush");
            public static Brush ResourceBrush041 => GetBrush("SageBatteryCleanUpButtonBackgroundBrush");
            public static Brush ResourceBrush042 => GetBrush("ScarlettDarkPanelBackgroundBrush_v2");
            public static Brush ResourceBrush043 => GetBrush("ScarlettDarkPanelBorderBrush_v2");
            public static Brush ResourceBrush044 => GetBrush("ScarlettDarkPanelForegroundBrush_v2");
            public static Brush ResourceBrush045 => GetBrush("SapphireButtonForegroundBorderBrush_v2");
            public static Brush ResourceBrush046 => GetBrush("SapphireButtonForegroundBackgroundBrush_v2");
            public static Brush ResourceBrush047 => GetBrush("AirForceBlueDefaultFocusedBorderBrush");
            public static Brush ResourceBrush048 => GetBrush("SapphireButtonForegroundFocusedBorderBrush_v2");
            public static Brush ResourceBrush049 => GetBrush("SapphireButtonForegroundMouseOverBorderBrush_v2");
            public static Brush ResourceBrush050 => GetBrush("SwayBatterCleanUpButtonBackgroundBrush");
            public static Brush ResourceBrush051 => GetBrush("SwayBatterCleanUpButtonBorderBrush");
            public static Brush ResourceBrush052 => GetBrush("SassyMarshmallowCleanUpButtonBackgroundBrush");
            public static Brush ResourceBrush053 => GetBrush("SassyMarshmallowCleanUpButtonBorderBrush");
            public static Brush ResourceBrush054 => GetBrush("SassyMarshmallowCleanUpButtonForegroundBrush");
            public static Brush ResourceBrush055 => GetBrush("ShockTopDraggableFrameBackgroundBrush");
            public static Brush ResourceBrush056 => GetBrush("SonicDefaultDataGridBackgroundDisabledBrush_v2");
            public static Brush ResourceBrush057 => GetBrush("SonicDefaultDataGridBackgroundMouseOverBrush_v2");
            public static Brush ResourceBrush058 => GetBrush("SonicDarkDataGridBackgroundBrush_v2");
            public static Brush ResourceBrush059 => GetBrush("SonicDarkDataGridBackgroundMouseOverBrush_v2");
            public static Brush ResourceBrush060 => GetBrush("SonicDefaultDataGridBorderBrush_v2");
            public static Brush ResourceBrush061 => GetBrush("SonicDefaultSelectedInactiveBackgroundBrush_v2");
            public static Brush ResourceBrush062 => GetBrush("SonicDarkSalesHistoryForegroundBrush_v2");
            public static Brush ResourceBrush063 => GetBrush("SlimerPeaToastDisplayTimeBackgroundBrush");
            public static Brush ResourceBrush064 => GetBrush("SlimerPeaToastDisplayTimeForegroundBrush");
            public static Brush ResourceBrush065 => GetBrush("SnakesAlivePrimaryButtonBorderBrush");
            public static Brush ResourceBrush066 => GetBrush("SnakesAlivePrimaryButtonForegroundBrush");
            public static Brush ResourceBrush067 => GetBrush("SonicBlastCleanUpButtonBackgroundBrush");
            public static Brush ResourceBrush068 => GetBrush("SonicBlastCleanUpButtonForegroundBrush");
            public static Brush ResourceBrush069 => GetBrush("SchoolBusCleanUpButtonBackgroundBrush");
            public static Brush ResourceBrush070 => GetBrush("SchoolBusCleanUpButtonForegroundBrush");
            public static Brush ResourceBrush071 => GetBrush("TomatoUniversalButtonForegroundBrush");
            public static Brush ResourceBrush072 => GetBrush("TomatoUniversalButtonForegroundMouseOverBrush");
            public static Brush ResourceBrush073 => GetBrush("TomatoUniversalButtonBorderBrush");
            /// <summary>
            /// Unlike its neighbours, this needs no resource dictionary. A new SolidColorBrush of
            /// Colors.Black is built on every read, so two reads return different objects, and
            /// changing the colour or opacity of one leaves the other untouched.
            /// </summary>
            public static Brush BlackBrush => new SolidColorBrush(Colors.Black);
            public static Brush ResourceBrush074 => GetBrush("TigerLillyUniversalForegroundBrush");
            public static Brush ResourceBrush075 => GetBrush("TealBrandPrimaryButtonBackgroundBrush");
            public static Brush ResourceBrush076 => GetBrush("TealBrandPrimaryButtonForegroundBorderBrush");
            public static Brush ResourceBrush077 => GetBrush("TealBrandPrimaryPopupBoxAltDarkDataGridBackgroundBrush");
            public static Brush ResourceBrush078 => GetBrush("TealBrandPrimaryPopupBoxForegroundMouseOverAccentBrush");
            public static Brush ResourceBrush079 => GetBrush("TealBrandPrimaryDataGridBackgroundBrush");
            public static Brush ResourceBrush080 => GetBrush("TealBrandPrimaryDataGridBackgroundBorderAccentBrush");
            public static Brush ResourceBrush081 => GetBrush("TealBrandPrimaryTextBoxBackgroundBrush");
            public static Brush ResourceBrush082 => GetBrush("TealBrandPrimaryTextBoxForegroundBorderBrush");
            public static Brush ResourceBrush083 => GetBrush("TealBrandPrimaryMetroMouseOverForegroundAccentBorderBrush");
            public static Brush ResourceBrush084 => GetBrush("StrawberryAndCreamDarkPanelBackgroundBrush");
            public static Brush ResourceBrush085 => GetBrush("StrawberryAndCreamBrightPanelBackgroundBrush");
            /// <summary>
            /// The key equals the property's own name. The dictionary must hold an entry literally
            /// named ResourceBrush086 for this to return a brush.
            /// </summary>
            public static Brush ResourceBrush086 => GetBrush("ResourceBrush086");
            public static Brush ResourceBrush087 => GetBrush("HotColdBrightPanelMouseOverBorderBrush");
            public static Brush ResourceBrush088 => GetBrush("HotColdBrightPanelBackgroundBrush");
            public static Brush ResourceBrush089 => GetBrush("HotColdBrightPanelMouseOverForegroundBrush");
            public static Brush ResourceBrush090 => GetBrush("TurtleCreekBorderBrush");
            public static Brush ResourceBrush091 => GetBrush("TurtleCreekBackgroundBrush");
            public static Brush ResourceBrush092 => GetBrush("TurtleCreekForegroundBrush");
            public static Brush ResourceBrush093 => GetBrush("TurtleCreekBackground2Brush");
            public static Brush ResourceBrush094 => GetBrush("PeachDarkPanelBackgroundBrush");
            /// <summary>
            /// ResourceBrush095 to 103, 104 to 112 and 113 to 121 form three blocks of nine keys.
            /// Each block has the same suffixes in the same order: background, its border and
            /// mouse-over, focused border, its border and mouse-over, then foreground, its border
            /// and mouse-over. The position of a property in its block therefore tells which suffix
            /// it carries. For example, the fourth entry of each block, 098, 107 and 116, is the
            /// focused border.
            /// </summary>
            public static Brush ResourceBrush095 => GetBrush("PinkBlueDarkButtonBackgroundBrush");
            public static Brush ResourceBrush096 => GetBrush("PinkBlueDarkButtonBackgroundBorderBrush");
            public static Brush ResourceBrush097 => GetBrush("PinkBlueDarkButtonBackgroundMouseOverBrush");
            public static Brush ResourceBrush098 => GetBrush("PinkBlueDarkButtonFocusedBorderBrush");
            public static Brush ResourceBrush099 => GetBrush("PinkBlueDarkButtonFocusedBorderBorderBrush");
            public static Brush ResourceBrush100 => GetBrush("PinkBlueDarkButtonFocusedBorderMouseOverBrush");
            public static Brush ResourceBrush101 => GetBrush("PinkBlueDarkButtonForegroundBrush");
            public static Brush ResourceBrush102 => GetBrush("PinkBlueDarkButtonForegroundBorderBrush");
            public static Brush ResourceBrush103 => GetBrush("PinkBlueDarkButtonForegroundMouseOverBrush");
            public static Brush ResourceBrush104 => GetBrush("NinjaPinkDarkButtonBackgroundBrush");
            public static Brush ResourceBrush105 => GetBrush("NinjaPinkDarkButtonBackgroundBorderBrush");
            public static Brush ResourceBrush106 => GetBrush("NinjaPinkDarkButtonBackgroundMouseOverBrush");
            public static Brush ResourceBrush107 => GetBrush("NinjaPinkDarkButtonFocusedBorderBrush");
            public static Brush ResourceBrush108 => GetBrush("NinjaPinkDarkButtonFocusedBorderBorderBrush");
            public static Brush ResourceBrush109 => GetBrush("NinjaPinkDarkButtonFocusedBorderMouseOverBrush");
            public static Brush ResourceBrush110 => GetBrush("NinjaPinkDarkButtonForegroundBrush");
            public static Brush ResourceBrush111 => GetBrush("NinjaPinkDarkButtonForegroundBorderBrush");
            public static Brush ResourceBrush112 => GetBrush("NinjaPinkDarkButtonForegroundMouseOverBrush");
            public static Brush ResourceBrush113 => GetBrush("DigitalBlueDarkButtonBackgroundBrush");
            public static Brush ResourceBrush114 => GetBrush("DigitalBlueDarkButtonBackgroundBorderBrush");
            public static Brush ResourceBrush115 => GetBrush("DigitalBlueDarkButtonBackgroundMouseOverBrush");
            public static Brush ResourceBrush116 => GetBrush("DigitalBlueDarkButtonFocusedBorderBrush");
            public static Brush ResourceBrush117 => GetBrush("DigitalBlueDarkButtonFocusedBorderBorderBrush");
            public static Brush ResourceBrush118 => GetBrush("DigitalBlueDarkButtonFocusedBorderMouseOverBrush");
            public static Brush ResourceBrush119 => GetBrush("DigitalBlueDarkButtonForegroundBrush");
            public static Brush ResourceBrush120 => GetBrush("DigitalBlueDarkButtonForegroundBorderBrush");
            public static Brush ResourceBrush121 => GetBrush("DigitalBlueDarkButtonForegroundMouseOverBrush");
            /// <summary>
            /// ResourceBrush122 to 130 and ResourceBrush131 to 139 are two blocks of nine keys with
            /// matching suffixes in matching order. Each block covers dark panel, page header and
            /// bright panel, each with background, border and foreground. For example, 125 and 134
            /// both read a page header background.
            /// </summary>
            public static Brush ResourceBrush122 => GetBrush("DAB237CL1PseudonymDarkPanelBackgroundBrush");
            public static Brush ResourceBrush123 => GetBrush("DAB237CL1PseudonymDarkPanelBorderBrush");
            public static Brush ResourceBrush124 => GetBrush("DAB237CL1PseudonymDarkPanelForegroundBrush");
            public static Brush ResourceBrush125 => GetBrush("DAB237CL1PseudonymDarkPanelPageHeaderBackgroundBrush");
            public static Brush ResourceBrush126 => GetBrush("DAB237CL1PseudonymDarkPanelPageHeaderBorderBrush");
            public static Brush ResourceBrush127 => GetBrush("DAB237CL1PseudonymDarkPanelPageHeaderForegroundBrush");
            public static Brush ResourceBrush128 => GetBrush("DAB237CL1PseudonymBrightPanelBackgroundBrush");
            public static Brush ResourceBrush129 => GetBrush("DAB237CL1PseudonymBrightPanelBorderBrush");
            public static Brush ResourceBrush130 => GetBrush("DAB237CL1PseudonymBrightPanelForegroundBrush");
            public static Brush ResourceBrush131 => GetBrush("AydanCL1PseudonymDarkPanelBackgroundBrush");
            public static Brush ResourceBrush132 => GetBrush("AydanCL1PseudonymDarkPanelBorderBrush");
            public static Brush ResourceBrush133 => GetBrush("AydanCL1PseudonymDarkPanelForegroundBrush");
            public static Brush ResourceBrush134 => GetBrush("AydanCL1PseudonymDarkPanelPageHeaderBackgroundBrush");
            public static Brush ResourceBrush135 => GetBrush("AydanCL1PseudonymDarkPanelPageHeaderBorderBrush");
            public static Brush ResourceBrush136 => GetBrush("AydanCL1PseudonymDarkPanelPageHeaderForegroundBrush");
            public static Brush ResourceBrush137 => GetBrush("AydanCL1PseudonymBrightPanelBackgroundBrush");
            public static Brush ResourceBrush138 => GetBrush("AydanCL1PseudonymBrightPanelBorderBrush");
            public static Brush ResourceBrush139 => GetBrush("AydanCL1PseudonymBrightPanelForegroundBrush");
            public static Brush ResourceBrush140 => GetBrush("GreenOptionFlightCTCOptionPanelDarkDarkPanelBackgroundBrush");
            public static Brush ResourceBrush141 => GetBrush("PeachDarkPanelBackgroundBrushV2");
            public static Brush ResourceBrush142 => GetBrush("StrawberryAndCreamDarkPanelForegroundBrushV2");
            public static Brush ResourceBrush143 => GetBrush("StrawberryAndCreamTurtleCreekBackgroundBrush");
            public static Brush ResourceBrush144 => GetBrush("StrawberryAndCreamTurtleCreekBackground2Brush");
            public static Brush ResourceBrush145 => GetBrush("StrawberryAndCreamTurtleCreekBorderBrush");
            public static Brush ResourceBrush146 => GetBrush("TangerineDropShadowLabelMouseOverEllipseBackgroundBrush");
            public static Brush ResourceBrush147 => GetBrush("TangerineDropShadowLabelMouseOverEllipseForegroundBrush");
            public static Brush ResourceBrush148 => GetBrush("MidnightsDenimDropShadowButtonGenericPrimaryDarkBackgroundBrush");
            public static Brush ResourceBrush149 => GetBrush("MidnightsDenimDropShadowButtonGenericPrimaryDarkBorderBrush");

            /// <summary>
            /// Returns null in three cases and throws in none of them. It returns null when there
            /// is no application, when the key is absent (a ResourceDictionary indexer yields null
            /// for a missing key), and when the stored value is some other type, such as a Color,
            /// because the as cast then yields null. Anything binding the result must therefore
            /// tolerate null.
            /// </summary>
            private static Brush GetBrush(string resourceName)
            {
                // Application.Current is null when no WPF Application object has been created. The
                // early return keeps the indexer below from being reached through a null
                // reference.
                if (Application.Current == null) { return null; }

                // The indexer also searches merged dictionaries, and it is read at call time.
                // Adding, replacing or merging dictionaries in the application's resources changes
                // what the next read of a brush property returns.
                return Application.Current.Resources[resourceName] as Brush;
            }
            #endregion

        }

        /// <summary>
        /// Each property passes a fixed key to GetImage, which turns the URI string stored under
        /// that key into a new BitmapImage. Nothing is cached, so every read repeats the dictionary
        /// lookup and allocates another image object. The numbers in property names are not in
        /// declaration order, so find a property by name, not by its position in the list.
        /// </summary>
        public static class Images
        {

            #region Images

            /// <summary>
            /// The keys in this list must match the dictionary entries character for character. A
            /// key that is absent or maps to empty text makes the property throw instead of
            /// returning null, unlike the brush properties above.
            /// </summary>
            public static ImageSource ResourceImage001 => GetImage("bᧁᵣᔽ๐ᗞᛀය");
            public static ImageSource ResourceImage158 => GetImage("rwÎᴨ");
            public static ImageSource ResourceImage159 => GetImage("nᡬƛᚽ");
            public static ImageSource ResourceImage160 => GetImage("dᵴƛᚽ");
            public static ImageSource ResourceImage002 => GetImage("iᘥᖯไᘦฮන");
            public static ImageSource ResourceImage003 => GetImage("iᘥᖯไᘦධ");
            public static ImageSource ResourceImage004 => GetImage("dតឃᦣᛀඹ");
            public static ImageSource ResourceImage005 => GetImage("dតឃᦣᛀใน");
            public static ImageSource ResourceImage006 => GetImage("pvÚᘸᖯය");
            public static ImageSource ResourceImage007 => GetImage("pvÚᘸᖯไน");
            public static ImageSource ResourceImage161 => GetImage("R᠓ᔯҶᘭᙲᔲ");
            public static ImageSource ResourceImage008 => GetImage("NᙡᦛѷºŊბ");
            public static ImageSource ResourceImage009 => GetImage("cᙤÇឣᕝᙴ");
            public static ImageSource ResourceImage010 => GetImage("cᙤÇឣᕝᙴᴺᒯᗝ");
            public static ImageSource ResourceImage162 => GetImage("nᙡᦛප");
            public static ImageSource ResourceImage163 => GetImage("cƋኑต");
            public static ImageSource ResourceImage011 => GetImage("cƋኑຟน");
            public static ImageSource ResourceImage012 => GetImage("nᙡᦛาᚺÊᔲ");
            public static ImageSource ResourceImage013 => GetImage("nᙡᦛาᚺÊᔲᠹ");
            public static ImageSource ResourceImage014 => GetImage("aǹໃᚺÊᔲ");
            public static ImageSource ResourceImage164 => GetImage("rᓝᔩ᧔ᒦᗝය");
            public static ImageSource ResourceImage165 => GetImage("gᙴᘭ");
            public static ImageSource ResourceImage015 => GetImage("gᙴᘭᛎƍඵ");
            public static ImageSource ResourceImage016 => GetImage("gᙴᘭᛎƍำน");
            public static ImageSource ResourceImage017 => GetImage("gឃᗝᕡໄᚯម");
            public static ImageSource ResourceImage018 => GetImage("gឃᗝᕡໄᚯមᠹ");
            public static ImageSource ResourceImage019 => GetImage("lwไᗡᙴ๘Áᖬව");
            public static ImageSource ResourceImage020 => GetImage("lwไᗡᙴ๘Áᖬ๐น");
            public static ImageSource ResourceImage021 => GetImage("cᛀᴛᓧǐᦤᛀ᧔ᒦᗝය");
            public static ImageSource ResourceImage022 => GetImage("cᛀᴛᓧǐᦤᛀᛎƍඵ");
            public static ImageSource ResourceImage023 => GetImage("cᛀᴛᓧǐᦤᛀᛎƍำน");
            public static ImageSource ResourceImage024 => GetImage("cᦜƎǍĐ᧔ᒦᗝය");
            public static ImageSource ResourceImage025 => GetImage("cᦜƎǍĐᛎƍඵ");
            public static ImageSource ResourceImage026 => GetImage("cᦜƎǍĐᛎƍำน");
            public static ImageSource ResourceImage027 => GetImage("dᑯาᚺÊᔲ");
            public static ImageSource ResourceImage166 => GetImage("aǹว");
            public static ImageSource ResourceImage167 => GetImage("rᓝᔩ");
            public static ImageSource ResourceImage028 => GetImage("Sᕝᦤᵣඹ");
            public static ImageSource ResourceImage168 => GetImage("Nᔯᖝ");
            public static ImageSource ResourceImage029 => GetImage("Fᠩᕤᗛûප");
            public static ImageSource ResourceImage169 => GetImage("QÉÉෆ");

            public static ImageSource ResourceImage030 => GetImage("cᛀᴛᓧǐᦤᛀ");
            public static ImageSource ResourceImage031 => GetImage("cᛀᴛᓧǐᦤᛀÚÂᵯᕹǊස");
            public static ImageSource ResourceImage032 => GetImage("eÂᵯᕹǊස");
            public static ImageSource ResourceImage033 => GetImage("cᖭÎńกᚭᠠᗡ");
            public static ImageSource ResourceImage034 => GetImage("dᕡ໒Îᗞᖝබ");
            public static ImageSource ResourceImage170 => GetImage("Dwᔡᔤ");
            public static ImageSource ResourceImage035 => GetImage("eᒦᖩᛀÁᔦ");
            public static ImageSource ResourceImage171 => GetImage("hᓯÇ");
            public static ImageSource ResourceImage172 => GetImage("mᶞŇǇප");
            public static ImageSource ResourceImage173 => GetImage("EŖᡙ");
            public static ImageSource ResourceImage036 => GetImage("EŖᡙጴጳ");
            public static ImageSource ResourceImage174 => GetImage("fſᙬᏦ");
            public static ImageSource ResourceImage037 => GetImage("FſᙬᏦҖᕝᘭҖǃᠠ");
            public static ImageSource ResourceImage175 => GetImage("fᠫúස");
            public static ImageSource ResourceImage038 => GetImage("fᠫúኦᖽĻ");
            public static ImageSource ResourceImage176 => GetImage("gǻස");
            public static ImageSource ResourceImage177 => GetImage("gǻᕲ");
            public static ImageSource ResourceImage039 => GetImage("gǻ๓Áᖬව");
            public static ImageSource ResourceImage040 => GetImage("KݢǦᚷᗝ");
            public static ImageSource ResourceImage178 => GetImage("LǍᴙᵣ");
            public static ImageSource ResourceImage179 => GetImage("mᒯÅ");
            public static ImageSource ResourceImage041 => GetImage("nᓡᖽwÎᴨƛᓤศ");
            public static ImageSource ResourceImage042 => GetImage("Nᓡᵦᕡᙩප");
            public static ImageSource ResourceImage180 => GetImage("Nषฒ");
            public static ImageSource ResourceImage043 => GetImage("lǍᴙᵣᕽស");
            public static ImageSource ResourceImage044 => GetImage("OxŇໄöᓬශ");
            public static ImageSource ResourceImage045 => GetImage("pᙨᙬᕽùÂᏦᠹᗡÃ");
            public static ImageSource ResourceImage046 => GetImage("rᓝᔩሧƙ");
            public static ImageSource ResourceImage047 => GetImage("sᗝÊ๓ᙤᢟ");
            public static ImageSource ResourceImage048 => GetImage("sᗝᦦùƛᡙን");
            public static ImageSource ResourceImage049 => GetImage("sᖯไᏕěᖝùĄᚺඵ");
            public static ImageSource ResourceImage050 => GetImage("tƿÀᒽÅข");
            public static ImageSource ResourceImage181 => GetImage("pŇᓬÎ");
            public static ImageSource ResourceImage051 => GetImage("pŇᓬÎᠹ");
            public static ImageSource ResourceImage182 => GetImage("Pଆ");
            public static ImageSource ResourceImage183 => GetImage("Lᵬව");
            public static ImageSource ResourceImage184 => GetImage("Wᖯว");
            public static ImageSource ResourceImage052 => GetImage("IᔦᗝÂය");
            public static ImageSource ResourceImage053 => GetImage("Pᑯᗝᚚᚺය");
            public static ImageSource ResourceImage185 => GetImage("AŹᖝඹ");
            public static ImageSource ResourceImage054 => GetImage("Lᵬрᑝය");
            public static ImageSource ResourceImage055 => GetImage("rᑯǛĺǛᕞᗝ");
            public static ImageSource ResourceImage056 => GetImage("rᑯǛĺƛwᖯศ");
            public static ImageSource ResourceImage057 => GetImage("Kݢᗃᙴස");
            public static ImageSource ResourceImage058 => GetImage("Kݢgᡚᚺศ");
            public static ImageSource ResourceImage059 => GetImage("aᖲᑯᠹwไᡞÉ");
            public static ImageSource ResourceImage060 => GetImage("aᖲᑯᖽᵦᔨƛᓤศ");
            public static ImageSource ResourceImage061 => GetImage("bᙱฮᡞÉᒽÅข");
            public static ImageSource ResourceImage062 => GetImage("sᙨᘰᚺŅᗡය");
            public static ImageSource ResourceImage063 => GetImage("Bᔭᙬଦǃᠥ");
            public static ImageSource ResourceImage064 => GetImage("cᧁᦤǹน");
            public static ImageSource ResourceImage186 => GetImage("uĄව");
            public static ImageSource ResourceImage187 => GetImage("uÇዮǛĺ");
            public static ImageSource ResourceImage188 => GetImage("sǊස");
            public static ImageSource ResourceImage189 => GetImage("sǊ๓᠓ᔰค");
            public static ImageSource ResourceImage065 => GetImage("sǊ๓ᔯÄස");
            public static ImageSource ResourceImage066 => GetImage("dᕩฮᖧûප");
            public static ImageSource ResourceImage190 => GetImage("dᑯප");
            public static ImageSource ResourceImage067 => GetImage("MឃѾᕝᦤᵣඹ");
            public static ImageSource ResourceImage068 => GetImage("Mឃӆwᖝஶᕡฬ");
            public static ImageSource ResourceImage191 => GetImage("Mឃ౦ſÄ");
            public static ImageSource ResourceImage069 => GetImage("Mឃܩᵬᓯය");
            public static ImageSource ResourceImage070 => GetImage("MឃମŖᡙ");
            public static ImageSource ResourceImage071 => GetImage("MឃମŖᡙᗅć");
            public static ImageSource ResourceImage072 => GetImage("Mឃܩជᓧᶞศ");
            public static ImageSource ResourceImage073 => GetImage("MឃժᐡÁᔦ");
            public static ImageSource ResourceImage074 => GetImage("MឃମᘥᙤÕᖝ");
            public static ImageSource ResourceImage075 => GetImage("MឃːᖯרxᦜÂ");
            public static ImageSource ResourceImage076 => GetImage("Mឃːᖯרᠢᚺศ");
            public static ImageSource ResourceImage077 => GetImage("Mឃӆᓝᔩ");
            public static ImageSource ResourceImage078 => GetImage("Hᡙભᠫúස");
            public static ImageSource ResourceImage079 => GetImage("HᡙભᠫúتÌප");
            public static ImageSource ResourceImage080 => GetImage("HᡙसÈඳ");
            public static ImageSource ResourceImage192 => GetImage("tᑝය");
            public static ImageSource ResourceImage193 => GetImage("cᕡᡝᵬ");
            public static ImageSource ResourceImage194 => GetImage("fᓡŇᛀ");
            public static ImageSource ResourceImage195 => GetImage("rᑯ");
            public static ImageSource ResourceImage196 => GetImage("rᑯǛĺ");
            public static ImageSource ResourceImage197 => GetImage("pᙨᙬᕽùÂᏦ");
            public static ImageSource ResourceImage198 => GetImage("mᠩᦤ");
            public static ImageSource ResourceImage081 => GetImage("tᚃǂÕස");
            /// <summary>
            /// CheckedIcon and UncheckedIcon take the same path as the rest. GetImage reads the
            /// ToString result of the dictionary entry as a URI, so an entry stored as an
            /// ImageSource or any other object works only if its ToString yields a valid absolute
            /// URI.
            /// </summary>
            public static ImageSource CheckedIcon => GetImage("CheckedIcon");
            public static ImageSource UncheckedIcon => GetImage("UncheckedIcon");
            public static ImageSource ResourceImage199 => GetImage("lᚺᴚǃÃ");
            public static ImageSource ResourceImage082 => GetImage("rᑯěᡙᕝศ");
            public static ImageSource ResourceImage200 => GetImage("oධ");
            public static ImageSource ResourceImage201 => GetImage("cជùන");
            public static ImageSource ResourceImage083 => GetImage("wᦠÈᘭᗡᙴข");
            public static ImageSource ResourceImage084 => GetImage("VÅಅƋಮផǎᕫ");
            public static ImageSource ResourceImage085 => GetImage("VÅಅƋಮផǎᕫҖតᠬศ");
            public static ImageSource ResourceImage086 => GetImage("VÅಅƋಮផǎᕫțᙱඳ");
            public static ImageSource ResourceImage087 => GetImage("VÅಅƋಮផǎᕫպᓤඹ");
            public static ImageSource ResourceImage088 => GetImage("VÅಅƋಮផǎᕫۏᚺᕭ");
            public static ImageSource ResourceImage089 => GetImage("VÅಅƋಮផǎᕫպᓤใᴏᴤය");
            public static ImageSource ResourceImage090 => GetImage("VÅಅƋಮផǎᕫۏᚺᕭݖᵦᔨ");
            public static ImageSource ResourceImage091 => GetImage("VÅಅƋಮផǎᕫպǂค");
            public static ImageSource ResourceImage092 => GetImage("VÅಅƋಮផǎᕫպᔡÇ");
            public static ImageSource ResourceImage093 => GetImage("VÅಅƋಮផǎᕫড়ផศ");
            public static ImageSource ResourceImage094 => GetImage("VÅಅƋಮផǎᕫড়ផໄᴖᘥÀ");
            public static ImageSource ResourceImage095 => GetImage("VÅಅƋಮផǎᕫಋᙤÇ");
            public static ImageSource ResourceImage096 => GetImage("VÅಅƋಮផǎᕫಋᙤÇݖᵦᔨ");
            public static ImageSource ResourceImage097 => GetImage("VÅಅƋಮផǎᕫպជ");
            public static ImageSource ResourceImage098 => GetImage("VÅಅƋಮផǎᕫӖᔯᕡศ");
            public static ImageSource ResourceImage099 => GetImage("VÅಅƋಮផǎᕫૠǐÁᐚÌ");
            public static ImageSource ResourceImage100 => GetImage("VÅಅƋಮផǎᕫۏǻᓫÎᚫᠫ");
            public static ImageSource ResourceImage202 => GetImage("pᘯᓯไᗡᙴข");
            public static ImageSource ResourceImage101 => GetImage("nᙡᦛาតᙲᔲ");
            public static ImageSource ResourceImage102 => GetImage("nᙡᦛาតᙲᔲᠹ");
            public static ImageSource ResourceImage103 => GetImage("nᙡᦛาǉÊ");
            public static ImageSource ResourceImage104 => GetImage("nᙡᦛาǉÊᠹ");
            public static ImageSource ResourceImage105 => GetImage("tᑝไᚺᓰය");
            public static ImageSource ResourceImage106 => GetImage("tᑝไᚺᓰไน");
            public static ImageSource ResourceImage203 => GetImage("xᐸ");
            public static ImageSource ResourceImage204 => GetImage("dǐ๘ᦜÂ");
            public static ImageSource ResourceImage205 => GetImage("dǐ๘Îᕛ");
            public static ImageSource ResourceImage206 => GetImage("dǐ๘ᒯᡝ");
            public static ImageSource ResourceImage207 => GetImage("hᡙශ");
            public static ImageSource ResourceImage208 => GetImage("hᡙ๑න");
            public static ImageSource ResourceImage107 => GetImage("iᘥᖯไĿว");
            public static ImageSource ResourceImage108 => GetImage("iᘥᖯไĿໃน");
            public static ImageSource ResourceImage209 => GetImage("Mªᦣ");
            public static ImageSource ResourceImage109 => GetImage("sᧆŊเÁᖬව");
            public static ImageSource ResourceImage110 => GetImage("sᧆŊเÁᖬ๐น");
            public static ImageSource ResourceImage111 => GetImage("mឃๅÁᖬව");
            public static ImageSource ResourceImage112 => GetImage("mឃๅÁᖬ๐น");
            public static ImageSource ResourceImage113 => GetImage("bſฮÁᖬව");
            public static ImageSource ResourceImage114 => GetImage("bſฮÁᖬ๐น");
            public static ImageSource ResourceImage210 => GetImage("aĺᔽව");
            public static ImageSource ResourceImage211 => GetImage("aĺᔽ๐න");
            public static ImageSource ResourceImage115 => GetImage("mᶞᦞᐞឣᕝᙴᠹ");
            public static ImageSource ResourceImage116 => GetImage("eᴙไÁᖬව");
            public static ImageSource ResourceImage117 => GetImage("aĺឣᕝᙴ");
            public static ImageSource ResourceImage118 => GetImage("dᡙᕝໄÁᖬව");
            public static ImageSource ResourceImage119 => GetImage("tǐᴨឣᕝᙴ");
            public static ImageSource ResourceImage120 => GetImage("iᘥᖯไÁᖬව");
            public static ImageSource ResourceImage121 => GetImage("iᘥᖯไÁᖬ๐น");
            public static ImageSource ResourceImage122 => GetImage("eᘸᖯไÁᖬව");
            public static ImageSource ResourceImage123 => GetImage("eᘸᖯไÁᖬ๐น");
            public static ImageSource ResourceImage212 => GetImage("rᖝᕝᕽᵘĻ");
            public static ImageSource ResourceImage124 => GetImage("rᖝᕝᡝฯŉÄว");
            public static ImageSource ResourceImage125 => GetImage("sᓡໄÁᖬව");
            public static ImageSource ResourceImage213 => GetImage("aᖲᑯឣᕝᙴ");
            public static ImageSource ResourceImage126 => GetImage("dᓯᡞໄᗡᙴ๘Áᖬව");
            public static ImageSource ResourceImage127 => GetImage("aᖲᑯᓽ๑Áᖬව");
            public static ImageSource ResourceImage128 => GetImage("aᖲᑯěᑯาÁᖬව");
            public static ImageSource ResourceImage129 => GetImage("aᖲᑯᠹwไÁᖬව");
            public static ImageSource ResourceImage130 => GetImage("aᖲᑯᖽᵦᔨឣᕝᙴ");
            public static ImageSource ResourceImage131 => GetImage("dᓯᡞໄᗡᙴ๘Àᕞឣᕝᙴ");
            public static ImageSource ResourceImage132 => GetImage("dᓯᡞໄᗡᙴ๘ᧁᴤไÁᖬව");
            public static ImageSource ResourceImage133 => GetImage("mᶞᦞᐞឣᕝᙴ");
            public static ImageSource ResourceImage214 => GetImage("aǹໃᙦᶟ");
            public static ImageSource ResourceImage134 => GetImage("aǹໃᙦᶟᠹ");
            public static ImageSource ResourceImage135 => GetImage("rᓝᔩᛎƍඵ");
            public static ImageSource ResourceImage136 => GetImage("rᓝᔩᛎƍำน");
            public static ImageSource ResourceImage137 => GetImage("dᑯᠢǍໃᙦᶟ");
            public static ImageSource ResourceImage138 => GetImage("dᑯᠢǍໃᙦᶟᠹ");
            public static ImageSource ResourceImage215 => GetImage("pÎᦦᒝ");
            public static ImageSource ResourceImage139 => GetImage("pÎᦦᒝᠹ");
            public static ImageSource ResourceImage140 => GetImage("nᓡឣǻᓫÎ");
            public static ImageSource ResourceImage141 => GetImage("nᓡឣǻᓫÎᠹ");
            public static ImageSource ResourceImage142 => GetImage("cផǎᕫᴺផศ");
            public static ImageSource ResourceImage143 => GetImage("cផǎᕫᴺផໄน");
            public static ImageSource ResourceImage216 => GetImage("nᓡᴺផศ");
            public static ImageSource ResourceImage144 => GetImage("nᓡᴺផໄน");
            public static ImageSource ResourceImage145 => GetImage("nᓡᘽǂค");
            public static ImageSource ResourceImage146 => GetImage("nᓡᘽǂกน");
            public static ImageSource ResourceImage217 => GetImage("nᓡᘽᔡÇ");
            public static ImageSource ResourceImage147 => GetImage("nᓡᘽᔡÇᠹ");
            public static ImageSource ResourceImage218 => GetImage("nᓡᑽᖩwǐÁ");
            public static ImageSource ResourceImage219 => GetImage("nᓡᑽᖩwǐÁᠹ");
            public static ImageSource ResourceImage148 => GetImage("nᓡᴺćúᠢᚺᖝ");
            public static ImageSource ResourceImage149 => GetImage("nᓡᴺćúᠢᚺᖝᠹ");
            public static ImageSource ResourceImage150 => GetImage("nᓡśᠫᖯᴨĿศ");
            public static ImageSource ResourceImage151 => GetImage("nᓡśᠫᖯᴨĿໄน");
            public static ImageSource ResourceImage152 => GetImage("cᘯກÁᖬව");
            public static ImageSource ResourceImage153 => GetImage("cᘯກᖧûาÁᖬව");
            public static ImageSource ResourceImage154 => GetImage("cᘯກᡞÉឣᕝᙴ");
            public static ImageSource ResourceImage155 => GetImage("cᘯກÎໃÁᖬව");
            public static ImageSource ResourceImage156 => GetImage("eᴙᔬᑝไÁᖬව");
            public static ImageSource ResourceImage157 => GetImage("nនĀ๓Áᖬව");
            #endregion
            #region Methods

            /// <summary>
            /// Returns the bytes of the resource stream whose location is stored
            /// under the given key in the application resources.
            /// </summary>
            /// <param name="resourceKeyName"></param>
            /// <returns></returns>
            private static byte[] GetResourceBytes(string resourceKeyName)
            {
                // Without an application there is no dictionary to consult, so this returns null
                // instead of throwing, just as the image and brush lookups do.
                if (Application.Current == null) { return null; }

                // The value under the key is expected to be the location of a resource stream. It
                // is read through ToString below, so both string values and Uri objects stored in
                // the dictionary are accepted.
                object resourceStreamPath = Application.Current.Resources[resourceKeyName];
                // Starting from empty text means an absent key, a null value and a value whose
                // text is empty all fall through to the same exception two lines down.
                string resourceStreamPathStr = "";
                if(resourceStreamPath != null)
                {
                    resourceStreamPathStr = resourceStreamPath.ToString();
                }
                // Callers get an exception here, not null, when the entry is missing. The message
                // includes the key, which identifies which entry to add.
                if (string.IsNullOrEmpty(resourceStreamPathStr)) { throw new Exception("Resource not found in Application Dictionary: " + resourceKeyName); }

                // A Uri built from a single string must be absolute, such as a pack URI. A
                // relative value throws UriFormatException, and nothing here catches it. The using
                // block disposes the stream once ReadAllBytes returns, or if it throws.
                using (var s = System.Windows.Application.GetResourceStream(new Uri(resourceStreamPath.ToString())).Stream)
                {
                    // The stream and 4096 are passed to ReadAllBytes, imported statically from
                    // GalriVan.StreamUtils, and the array it returns goes straight back to the
                    // caller.
                    return ReadAllBytes(s, 4096);
                }
            }


            /// <summary>
            /// Shares the lookup and validation steps of GetResourceBytes but, instead of reading
            /// bytes, points a BitmapImage at the URI. The two failure paths behave differently. A
            /// missing or empty dictionary entry throws, while a URI that cannot be parsed, or an
            /// image that fails during initialization, returns null.
            /// </summary>
            private static ImageSource GetImage(string resourceKeyName)
            {
                if (Application.Current == null) { return null; }

                object resourceStreamPath = Application.Current.Resources[resourceKeyName];
                string resourceStreamPathStr = "";
                if (resourceStreamPath != null)
                {
                    resourceStreamPathStr = resourceStreamPath.ToString();
                }
                // This throw happens before the try block, so it reaches whoever read the image
                // property. Only failures after this point are turned into null.
                if (string.IsNullOrEmpty(resourceStreamPathStr)) { throw new Exception("Resource not found in Application Dictionary: " + resourceKeyName); }

                BitmapImage tempImage = new BitmapImage();
                try
                {
                    // BitmapImage takes its source settings when EndInit runs, so UriSource has to
                    // be assigned between BeginInit and EndInit for the image to use it.
                    tempImage.BeginInit();
                    // The text is parsed as a Uri here, inside the try. A relative or malformed
                    // value throws UriFormatException, which the catch below turns into a null
                    // result.
                    tempImage.UriSource = new Uri(resourceStreamPathStr);
                    tempImage.EndInit();
                }
                catch(Exception)
                {
                    // Every exception from parsing or initialization is discarded, so the caller
                    // cannot tell which step failed and must check the result for null.
                    return null;
                }

                // Each call returns a new BitmapImage. It is not frozen here, so, like any
                // unfrozen Freezable, it stays tied to the thread that created it.
                return tempImage;
            }
            private static Dictionary<string, byte[]> resourceBytesCache = new Dictionary<string, byte[]>();
            #endregion
        }

        /// <summary>
        /// These values are fixed in WPF device-independent units of 1/96 inch. They do not read
        /// the resource dictionary, so themes loaded at run time leave them unchanged. For example,
        /// LargeFontSize 14 is 14/96, about 0.146 inch. The values fall from 18 down to 8 in
        /// declaration order.
        /// </summary>
        public static class FontSizes
        {
            public static double ExtraLargeFontSize => 18;

            public static double LargeFontSize => 14;

            public static double BodyFontSize => 12;

            public static double SmallFontSize => 11;

            public static double ExtraSmallFontSize => 10;

            public static double TinyFontSize => 8;
        }

        /// <summary>
        /// Each read opens a .cur file from the application's pack resources and builds a new
        /// Cursor from its stream. Two reads return two separate Cursor objects, and no resource
        /// dictionary is involved.
        /// </summary>
        public static class Cursors
        {
            #region Cursors

            public static Cursor MoveCursor
            {
                get
                {
                    // Application.GetResourceStream is a static call. Unlike the brush and image
                    // lookups, this does not check Application.Current first, and the file must
                    // exist as a resource in the application assembly for the pack URI to resolve.
                    return new Cursor(Application.GetResourceStream(new Uri("pack://application:,,,/Cursors/hmove.cur")).Stream);
                }
            }

            public static Cursor EmptyCursor
            {
                get
                {
                    // Same loading steps as MoveCursor; only the file in the pack URI differs.
                    return new Cursor(Application.GetResourceStream(new Uri("pack://application:,,,/Cursors/empty.cur")).Stream);
                }
            }
            #endregion
        }

        /// <summary>
        /// The Roboto family is created once, when the class is first initialized, and shared.
        /// Clubland and Romans are created on their first read and the same object is reused after
        /// that. None of them reads the resource dictionary.
        /// </summary>
        public static class Fonts
        {
            #region FontFamilies

            /// <summary>
            /// DefaultFont, BodyFont and HeadingFont all return the same robotoFont instance. To
            /// give one of them a different font, edit that property's own line rather than
            /// robotoFont, which would change all three.
            /// </summary>
            public static System.Windows.Media.FontFamily DefaultFont => robotoFont;
            public static System.Windows.Media.FontFamily BodyFont => robotoFont;
            public static System.Windows.Media.FontFamily HeadingFont => robotoFont;

            /// <summary>
            /// Built in the static initializer from a pack URI to the font file plus a family name.
            /// It is the single object behind the three properties above.
            /// </summary>
            static private System.Windows.Media.FontFamily robotoFont = new System.Windows.Media.FontFamily(new Uri("pack://application:,,,/Fonts/Roboto-Regular.ttf"), "Roboto");

            /// <summary>
            /// Null means the Clubland family has not been built yet. The getter below fills this
            /// field on the first read.
            /// </summary>
            static private System.Windows.Media.FontFamily clublandFont = null;
            public static System.Windows.Media.FontFamily ClublandFont
            {
                get
                {
                    // The first read builds the family and stores it, and later reads skip this
                    // branch and return the stored object.
                    if (clublandFont == null)
                    {
                        clublandFont = new System.Windows.Media.FontFamily(new Uri("pack://application:,,,/Fonts/Clubland.ttf"), "Clubland");
                    }
                    return clublandFont;
                }
            }

            static private System.Windows.Media.FontFamily romansFont = null;
            public static System.Windows.Media.FontFamily RomansFont
            {
                get
                {
                    if (romansFont == null)
                    {
                        // Here the Uri is only the application root, and the string carries both
                        // the location and the family, ./Fonts/#romans, in the WPF location#family
                        // form. The part after # must match the family name stored inside the font
                        // file, or WPF falls back to another font.
                        romansFont = new System.Windows.Media.FontFamily(new System.Uri("pack://application:,,,/"), "./Fonts/#romans");
                    }
                    return romansFont;
                }
            }
            #endregion
        }

        /// <summary>
        /// Each read builds a new Thickness with the same value on all four sides. Thickness is a
        /// struct, so callers receive their own copy and cannot change the value others see.
        /// </summary>
        public static class Thicknesses
        {
            #region Thicknesses

            public static Thickness NoBorder => new Thickness(0);

            public static Thickness ExtraThickBorder => new Thickness(3);

            public static Thickness ThickBorder => new Thickness(2);

            public static Thickness ThinBorder => new Thickness(1);

            /// <summary>
            /// Border125, Border150 and Border175 carry their widths in their names: 1.25, 1.5 and
            /// 1.75 units respectively.
            /// </summary>
            public static Thickness Border125 => new Thickness(1.25);

            public static Thickness Border150 => new Thickness(1.5);

            public static Thickness Border175 => new Thickness(1.75);

            /// <summary>
            /// HairlineBorder at 0.5 and FineBorder at 0.25 are below one device-independent unit.
            /// At 96 DPI, one unit is one pixel, so these are half and a quarter of a pixel wide.
            /// </summary>
            public static Thickness HairlineBorder => new Thickness(0.5);

            public static Thickness FineBorder => new Thickness(0.25);

            /// <summary>
            /// BoldBorder at 4 is the widest value here, although it is declared last rather than
            /// next to ExtraThickBorder at 3.
            /// </summary>
            public static Thickness BoldBorder => new Thickness(4);

            #endregion
        }
    }
}
