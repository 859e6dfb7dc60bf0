/*
 * Maps any colour to an index in a fixed 64-entry palette. The static constructor fills Palette
 * and a 256-entry DefaultPalette. It then packs each Palette colour's red, green and blue into a
 * 24-bit integer key and records its index in a dictionary. FindNearestIndex handles pure black
 * first, then tries the dictionary for an exact match, and only on a miss falls back to a linear
 * nearest-colour search over Palette. Alpha takes part in neither path, and the dictionary is
 * built once, so it reflects Palette as it stood when the type was initialised.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

class PaletteLookup
{
    /// <summary>
    /// Keys are R &lt;&lt; 16 | G &lt;&lt; 8 | B, so every RGB triple gets its own key from 0 to
    /// 0xFFFFFF, and the value is the first Palette index holding that colour; e.g. (255,128,0)
    /// packs to 0xFF8000 = 16744448 and maps to index 8.
    /// </summary>
    private static Dictionary<int, int> indexByRgb;
    /// <summary>
    /// Public and writable, so any code can swap the array; the dictionary is not rebuilt when that
    /// happens, so exact-match results keep pointing at indices of the array built here while the
    /// nearest-colour search reads the new one.
    /// </summary>
    public static Color[] Palette;
    /// <summary>
    /// Holds 256 colours whose slots are labelled 0 to 255 in the initialiser; neither the
    /// dictionary nor FindNearestIndex reads it, so editing it changes no lookup result.
    /// </summary>
    public static Color[] DefaultPalette;

    /// <summary>
    /// Runs once before the first use of any member of the type, so FindNearestIndex can rely on
    /// Palette and the dictionary being filled. The steps must stay in this order: the dictionary
    /// loop reads the static Palette field, which is only set after the array literal is built.
    /// </summary>
    static PaletteLookup()
    {
        indexByRgb = new Dictionary<int, int>();
        // Four groups of 16 entries, 64 in all, giving indices 0 to 63. All 64 RGB values are
        // distinct and none is (0,0,0), so the dictionary ends with 64 keys and black never
        // matches it.
        Color[] palette = new Color[]
            {
                Color.FromArgb(255, 0, 0), Color.FromArgb(255, 16, 0), Color.FromArgb(255, 32, 0), Color.FromArgb(255, 48, 0),
                Color.FromArgb(255, 64, 0), Color.FromArgb(255, 80, 0), Color.FromArgb(255, 96, 0), Color.FromArgb(255, 112, 0),
                Color.FromArgb(255, 128, 0), Color.FromArgb(255, 144, 0), Color.FromArgb(255, 160, 0), Color.FromArgb(255, 176, 0),
                Color.FromArgb(255, 192, 0), Color.FromArgb(255, 208, 0), Color.FromArgb(255, 224, 0), Color.FromArgb(255, 240, 0),

                Color.FromArgb(255, 255, 0), Color.FromArgb(224, 255, 0), Color.FromArgb(192, 255, 0), Color.FromArgb(160, 255, 0),
                Color.FromArgb(128, 255, 0), Color.FromArgb( 96, 255, 0), Color.FromArgb( 64, 255, 0), Color.FromArgb( 32, 255, 0),
                Color.FromArgb(  0, 255, 0), Color.FromArgb(  0, 255, 32), Color.FromArgb(  0, 255, 64), Color.FromArgb(  0, 255, 96),
                Color.FromArgb(  0, 255,128), Color.FromArgb(  0, 255,160), Color.FromArgb(  0, 255,192), Color.FromArgb(  0, 255,224),

                Color.FromArgb(  0,130,255), Color.FromArgb(  0,114,255), Color.FromArgb(  0,104,255), Color.FromArgb( 10, 96,255),
                Color.FromArgb(  0, 82,255), Color.FromArgb(  0, 74,255), Color.FromArgb(  0, 64,255), Color.FromArgb(  0, 32,255),
                Color.FromArgb(  0,  0,255), Color.FromArgb( 32,  0,255), Color.FromArgb( 64,  0,255), Color.FromArgb( 96,  0,255),
                Color.FromArgb(128,  0,255), Color.FromArgb(160,  0,255), Color.FromArgb(192,  0,255), Color.FromArgb(224,  0,255),

                Color.FromArgb(255,  0,255), Color.FromArgb(255, 32,255), Color.FromArgb(255, 64,255), Color.FromArgb(255, 96,255),
                Color.FromArgb(255,128,255), Color.FromArgb(255,160,255), Color.FromArgb(255,192,255), Color.FromArgb(255,224,255),
                Color.FromArgb(255,255,255), Color.FromArgb(255,224,224), Color.FromArgb(255,192,192), Color.FromArgb(255,160,160),
                Color.FromArgb(255,128,128), Color.FromArgb(255, 96, 96), Color.FromArgb(255, 64, 64), Color.FromArgb(255, 32, 32)
            };
        // Publishing the local array through the static field makes it visible to the dictionary
        // loop and to FindNearestIndex; the same array object is shared, not copied.
        Palette = palette;
        // The inline labels number the slots. Some colours repeat: slots 0 and 255 are both
        // (0,0,0), and slots 1 and 231 are both (255,255,255). This does no harm because this
        // array never feeds the dictionary.
        Color[] defaultPalette = new Color[]
            {
                /* 0:*/ Color.FromArgb(  0,  0,  0),
                /* 1:*/ Color.FromArgb(255,255,255),
                /* 2:*/ Color.FromArgb(255,  0,  0),
                /* 3:*/ Color.FromArgb(255,255,  0),
                /* 4:*/ Color.FromArgb(  0,255,  0),
                /* 5:*/ Color.FromArgb(  0,255,255),
                /* 6:*/ Color.FromArgb(  0,  0,255),
                /* 7:*/ Color.FromArgb(255,  0,255),

                /* 8:*/ Color.FromArgb(255,128,128),
                /* 9:*/ Color.FromArgb(255,140,128),
                /* 10*/ Color.FromArgb(255,151,128),
                /* 11*/ Color.FromArgb(255,163,128),
                /* 12*/ Color.FromArgb(255,174,128),
                /* 13*/ Color.FromArgb(255,186,128),
                /* 14*/ Color.FromArgb(255,197,128),
                /* 15*/ Color.FromArgb(255,209,128),
                /* 16*/ Color.FromArgb(255,220,128),
                /* 17*/ Color.FromArgb(255,232,128),
                /* 18*/ Color.FromArgb(255,243,128),
                /* 19*/ Color.FromArgb(255,255,128),
                /* 20*/ Color.FromArgb(243,255,128),
                /* 21*/ Color.FromArgb(232,255,128),
                /* 22*/ Color.FromArgb(220,255,128),
                /* 23*/ Color.FromArgb(209,255,128),
                /* 24*/ Color.FromArgb(197,255,128),
                /* 25*/ Color.FromArgb(186,255,128),
                /* 26*/ Color.FromArgb(174,255,128),
                /* 27*/ Color.FromArgb(163,255,128),
                /* 28*/ Color.FromArgb(151,255,128),
                /* 29*/ Color.FromArgb(140,255,128),
                /* 30*/ Color.FromArgb(128,255,128),
                /* 31*/ Color.FromArgb(128,255,140),
                /* 32*/ Color.FromArgb(128,255,151),
                /* 33*/ Color.FromArgb(128,255,163),
                /* 34*/ Color.FromArgb(128,255,174),
                /* 35*/ Color.FromArgb(128,255,186),
                /* 36*/ Color.FromArgb(128,255,197),
                /* 37*/ Color.FromArgb(128,255,209),
                /* 38*/ Color.FromArgb(128,255,220),
                /* 39*/ Color.FromArgb(128,255,232),
                /* 40*/ Color.FromArgb(128,255,243),
                /* 41*/ Color.FromArgb(128,255,255),
                /* 42*/ Color.FromArgb(128,243,255),
                /* 43*/ Color.FromArgb(128,232,255),
                /* 44*/ Color.FromArgb(128,220,255),
                /* 45*/ Color.FromArgb(128,209,255),
                /* 46*/ Color.FromArgb(128,197,255),
                /* 47*/ Color.FromArgb(128,186,255),
                /* 48*/ Color.FromArgb(128,174,255),
                /* 49*/ Color.FromArgb(128,163,255),
                /* 50*/ Color.FromArgb(128,151,255),
                /* 51*/ Color.FromArgb(128,140,255),
                /* 52*/ Color.FromArgb(128,128,255),
                /* 53*/ Color.FromArgb(140,128,255),
                /* 54*/ Color.FromArgb(151,128,255),
                /* 55*/ Color.FromArgb(163,128,255),
                /* 56*/ Color.FromArgb(174,128,255),
                /* 57*/ Color.FromArgb(186,128,255),
                /* 58*/ Color.FromArgb(197,128,255),
                /* 59*/ Color.FromArgb(209,128,255),
                /* 60*/ Color.FromArgb(220,128,255),
                /* 61*/ Color.FromArgb(232,128,255),
                /* 62*/ Color.FromArgb(243,128,255),
                /* 63*/ Color.FromArgb(255,128,255),
                /* 64*/ Color.FromArgb(255,128,243),
                /* 65*/ Color.FromArgb(255,128,232),
                /* 66*/ Color.FromArgb(255,128,220),
                /* 67*/ Color.FromArgb(255,128,209),
                /* 68*/ Color.FromArgb(255,128,197),
                /* 69*/ Color.FromArgb(255,128,186),
                /* 70*/ Color.FromArgb(255,128,174),
                /* 71*/ Color.FromArgb(255,128,163),
                /* 72*/ Color.FromArgb(255,128,151),
                /* 73*/ Color.FromArgb(255,128,140),

                /* 74*/ Color.FromArgb(255,0,0),
                /* 75*/ Color.FromArgb(255,23,0),
                /* 76*/ Color.FromArgb(255,46,0),
                /* 77*/ Color.FromArgb(255,70,0),
                /* 78*/ Color.FromArgb(255,93,0),
                /* 79*/ Color.FromArgb(255,116,0),
                /* 80*/ Color.FromArgb(255,139,0),
                /* 81*/ Color.FromArgb(255,162,0),
                /* 82*/ Color.FromArgb(255,185,0),
                /* 83*/ Color.FromArgb(255,209,0),
                /* 84*/ Color.FromArgb(255,232,0),
                /* 85*/ Color.FromArgb(255,255,0),
                /* 86*/ Color.FromArgb(232,255,0),
                /* 87*/ Color.FromArgb(209,255,0),
                /* 88*/ Color.FromArgb(185,255,0),
                /* 89*/ Color.FromArgb(162,255,0),
                /* 90*/ Color.FromArgb(139,255,0),
                /* 91*/ Color.FromArgb(116,255,0),
                /* 92*/ Color.FromArgb(93,255,0),
                /* 93*/ Color.FromArgb(70,255,0),
                /* 94*/ Color.FromArgb(46,255,0),
                /* 95*/ Color.FromArgb(23,255,0),
                /* 96*/ Color.FromArgb(0,255,0),
                /* 97*/ Color.FromArgb(0,255,23),
                /* 98*/ Color.FromArgb(0,255,46),
                /* 99*/ Color.FromArgb(0,255,70),
                /*100*/ Color.FromArgb(0,255,93),
                /*101*/ Color.FromArgb(0,255,116),
                /*102*/ Color.FromArgb(0,255,139),
                /*103*/ Color.FromArgb(0,255,162),
                /*104*/ Color.FromArgb(0,255,185),
                /*105*/ Color.FromArgb(0,255,209),
                /*106*/ Color.FromArgb(0,255,232),
                /*107*/ Color.FromArgb(0,255,255),
                /*108*/ Color.FromArgb(0,232,255),
                /*109*/ Color.FromArgb(0,209,255),
                /*110*/ Color.FromArgb(0,185,255),
                /*111*/ Color.FromArgb(0,162,255),
                /*112*/ Color.FromArgb(0,139,255),
                /*113*/ Color.FromArgb(0,116,255),
                /*114*/ Color.FromArgb(0,93,255),
                /*115*/ Color.FromArgb(0,70,255),
                /*116*/ Color.FromArgb(0,46,255),
                /*117*/ Color.FromArgb(0,23,255),
                /*118*/ Color.FromArgb(0,0,255),
                /*119*/ Color.FromArgb(23,0,255),
                /*120*/ Color.FromArgb(46,0,255),
                /*121*/ Color.FromArgb(70,0,255),
                /*122*/ Color.FromArgb(93,0,255),
                /*123*/ Color.FromArgb(116,0,255),
                /*124*/ Color.FromArgb(139,0,255),
                /*125*/ Color.FromArgb(162,0,255),
                /*126*/ Color.FromArgb(185,0,255),
                /*127*/ Color.FromArgb(209,0,255),
                /*128*/ Color.FromArgb(232,0,255),
                /*129*/ Color.FromArgb(255,0,255),
                /*130*/ Color.FromArgb(255,0,232),
                /*131*/ Color.FromArgb(255,0,209),
                /*132*/ Color.FromArgb(255,0,185),
                /*133*/ Color.FromArgb(255,0,162),
                /*134*/ Color.FromArgb(255,0,139),
                /*135*/ Color.FromArgb(255,0,116),
                /*136*/ Color.FromArgb(255,0,93),
                /*137*/ Color.FromArgb(255,0,70),
                /*138*/ Color.FromArgb(255,0,46),
                /*139*/ Color.FromArgb(255,0,23),

                /*140*/ Color.FromArgb(128,0,0),
                /*141*/ Color.FromArgb(128,12,0),
                /*142*/ Color.FromArgb(128,23,0),
                /*143*/ Color.FromArgb(128,35,0),
                /*144*/ Color.FromArgb(128,47,0),
                /*145*/ Color.FromArgb(128,58,0),
                /*146*/ Color.FromArgb(128,70,0),
                /*147*/ Color.FromArgb(128,81,0),
                /*148*/ Color.FromArgb(128,93,0),
                /*149*/ Color.FromArgb(128,105,0),
                /*150*/ Color.FromArgb(128,116,0),
                /*151*/ Color.FromArgb(128,128,0),
                /*152*/ Color.FromArgb(116,128,0),
                /*153*/ Color.FromArgb(105,128,0),
                /*154*/ Color.FromArgb(93,128,0),
                /*155*/ Color.FromArgb(81,128,0),
                /*156*/ Color.FromArgb(70,128,0),
                /*157*/ Color.FromArgb(58,128,0),
                /*158*/ Color.FromArgb(47,128,0),
                /*159*/ Color.FromArgb(35,128,0),
                /*160*/ Color.FromArgb(23,128,0),
                /*161*/ Color.FromArgb(12,128,0),
                /*162*/ Color.FromArgb(0,128,0),
                /*163*/ Color.FromArgb(0,128,12),
                /*164*/ Color.FromArgb(0,128,23),
                /*165*/ Color.FromArgb(0,128,35),
                /*166*/ Color.FromArgb(0,128,47),
                /*167*/ Color.FromArgb(0,128,58),
                /*168*/ Color.FromArgb(0,128,70),
                /*169*/ Color.FromArgb(0,128,81),
                /*170*/ Color.FromArgb(0,128,93),
                /*171*/ Color.FromArgb(0,128,105),
                /*172*/ Color.FromArgb(0,128,116),
                /*173*/ Color.FromArgb(0,128,128),
                /*174*/ Color.FromArgb(0,116,128),
                /*175*/ Color.FromArgb(0,105,128),
                /*176*/ Color.FromArgb(0,93,128),
                /*177*/ Color.FromArgb(0,81,128),
                /*178*/ Color.FromArgb(0,70,128),
                /*179*/ Color.FromArgb(0,58,128),
                /*180*/ Color.FromArgb(0,47,128),
                /*181*/ Color.FromArgb(0,35,128),
                /*182*/ Color.FromArgb(0,23,128),
                /*183*/ Color.FromArgb(0,12,128),
                /*184*/ Color.FromArgb(0,0,128),
                /*185*/ Color.FromArgb(12,0,128),
                /*186*/ Color.FromArgb(23,0,128),
                /*187*/ Color.FromArgb(35,0,128),
                /*188*/ Color.FromArgb(47,0,128),
                /*189*/ Color.FromArgb(58,0,128),
                /*190*/ Color.FromArgb(70,0,128),
                /*191*/ Color.FromArgb(81,0,128),
                /*192*/ Color.FromArgb(93,0,128),
                /*193*/ Color.FromArgb(105,0,128),
                /*194*/ Color.FromArgb(116,0,128),
                /*195*/ Color.FromArgb(128,0,128),
                /*196*/ Color.FromArgb(128,0,116),
                /*197*/ Color.FromArgb(128,0,105),
                /*198*/ Color.FromArgb(128,0,93),
                /*199*/ Color.FromArgb(128,0,81),
                /*200*/ Color.FromArgb(128,0,70),
                /*201*/ Color.FromArgb(128,0,58),
                /*202*/ Color.FromArgb(128,0,47),
                /*203*/ Color.FromArgb(128,0,35),
                /*204*/ Color.FromArgb(128,0,23),
                /*205*/ Color.FromArgb(128,0,12),

                /*206*/ Color.FromArgb(255,192,192),
                /*207*/ Color.FromArgb(255,64,64),
                /*208*/ Color.FromArgb(192,0,0),
                /*209*/ Color.FromArgb(64,0,0),
                /*210*/ Color.FromArgb(255,255,192),
                /*211*/ Color.FromArgb(255,255,64),
                /*212*/ Color.FromArgb(192,192,0),
                /*213*/ Color.FromArgb(64,64,0),
                /*214*/ Color.FromArgb(192,255,192),
                /*215*/ Color.FromArgb(64,255,64),
                /*216*/ Color.FromArgb(0,192,0),
                /*217*/ Color.FromArgb(0,64,0),
                /*218*/ Color.FromArgb(192,255,255),
                /*219*/ Color.FromArgb(64,255,255),
                /*220*/ Color.FromArgb(0,192,192),
                /*221*/ Color.FromArgb(0,64,64),
                /*222*/ Color.FromArgb(192,192,255),
                /*223*/ Color.FromArgb(64,64,255),
                /*224*/ Color.FromArgb(0,0,192),
                /*225*/ Color.FromArgb(0,0,64),
                /*226*/ Color.FromArgb(255,192,255),
                /*227*/ Color.FromArgb(255,64,255),
                /*228*/ Color.FromArgb(192,0,192),
                /*229*/ Color.FromArgb(64,0,64),

                /*230*/ Color.FromArgb(255,96,96),
                /*231*/ Color.FromArgb(255,255,255),
                /*232*/ Color.FromArgb(245,245,245),
                /*233*/ Color.FromArgb(235,235,235),
                /*234*/ Color.FromArgb(224,224,224),
                /*235*/ Color.FromArgb(213,213,213),
                /*236*/ Color.FromArgb(203,203,203),
                /*237*/ Color.FromArgb(192,192,192),
                /*238*/ Color.FromArgb(181,181,181),
                /*239*/ Color.FromArgb(171,171,171),
                /*240*/ Color.FromArgb(160,160,160),
                /*241*/ Color.FromArgb(149,149,149),
                /*242*/ Color.FromArgb(139,139,139),
                /*243*/ Color.FromArgb(128,128,128),
                /*244*/ Color.FromArgb(117,117,117),
                /*245*/ Color.FromArgb(107,107,107),
                /*246*/ Color.FromArgb( 96, 96, 96),
                /*247*/ Color.FromArgb( 85, 85, 85),
                /*248*/ Color.FromArgb( 75, 75, 75),
                /*249*/ Color.FromArgb( 64, 64, 64),
                /*250*/ Color.FromArgb( 53, 53, 53),
                /*251*/ Color.FromArgb( 43, 43, 43),
                /*252*/ Color.FromArgb( 32, 32, 32),
                /*253*/ Color.FromArgb( 21, 21, 21),
                /*254*/ Color.FromArgb( 11, 11, 11),
                /*255*/ Color.FromArgb(  0,  0,  0)
            };
        DefaultPalette = defaultPalette;
        // If an RGB value occurs more than once, the first index keeps the key and later
        // duplicates are skipped. Without the ContainsKey check, Add would throw on a duplicate
        // and abort type initialisation.
        for (int i = 0; i < Palette.Length; ++i)
            if (!indexByRgb.ContainsKey((Palette[i].R << 16) | (Palette[i].G << 8) | (Palette[i].B)))
                indexByRgb.Add((Palette[i].R << 16) | (Palette[i].G << 8) | (Palette[i].B), i);
    }

    /// <summary>
    /// Returns a Palette index for the given colour, reading only its R, G and B: the exact index
    /// when the colour is in Palette, otherwise the index of the entry with the smallest squared
    /// RGB distance, except that black returns 64.
    /// </summary>
    public static int FindNearestIndex(Color color)
    {
        // Same packing as the dictionary keys, so a palette colour with any alpha still finds its
        // entry; e.g. Color.FromArgb(128, 0, 255, 0) packs to 0x00FF00 = 65280, which the table
        // maps to index 24.
        int key = (color.R << 16) | (color.G << 8) | (color.B);
        // Key 0 means R, G and B are all zero, whatever the alpha, and it returns 64 at once;
        // Palette only has indices 0 to 63, so this result cannot index Palette. Without this
        // line, black would miss the table. The search would then pick index 0, because (255,0,0),
        // (0,255,0) and (0,0,255) all lie at distance 65025 and the first one found wins.
        if (key == 0) return 64;
        // An exact hit returns in constant time. On a miss TryGetValue leaves index at 0, which is
        // what the method returns if Palette has been replaced by an empty array and the loop
        // never runs.
        int index; if (indexByRgb.TryGetValue(key, out index)) return index;

        // Starting at Int32.MaxValue guarantees the first entry is accepted, because the largest
        // possible distance, 3 * 255 * 255 = 195075, is far below it; so index is always
        // overwritten when Palette has at least one entry.
        int best = Int32.MaxValue;
        // Linear scan over every entry, reached only for colours that are not exact palette
        // members.
        for (int i = 0; i < Palette.Length; ++i)
        {
            // Each difference lies between -255 and 255, so squaring in int cannot overflow.
            int dr = color.R - Palette[i].R;
            int dg = color.G - Palette[i].G;
            int db = color.B - Palette[i].B;
            // Squared Euclidean distance in RGB; the square root is skipped because it does not
            // change which entry is smallest. Worked case for (250, 10, 5): index 0 (255,0,0)
            // gives 25 + 100 + 25 = 150, index 1 (255,16,0) gives 25 + 36 + 25 = 86, and index 2
            // (255,32,0) gives 25 + 484 + 25 = 534, so index 1 wins.
            int distance = (dr * dr) + (dg * dg) + (db * db);
            // Strict less-than keeps the earlier index on a tie, so among equally close entries
            // the lowest index is returned.
            if (distance < best) { best = distance; index = i; }
        }

        // Reached only after a dictionary miss; holds the nearest entry's index, or 0 if Palette
        // is empty.
        return index;
    }
}
