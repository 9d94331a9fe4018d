/*
 * Holds every interface text of the running language as static string fields: Langage plus the
 * numbered groups b1 to b30, t1 to t10 and m1 to m270. There is one set per process, so whichever
 * language was loaded last is what every form reads. All the fields start as empty strings, so a
 * text read before any language is loaded shows as blank rather than throwing.
 */
namespace ValdeZo
{
    /// <summary>
    /// The interface strings of the current language, filled by ChargLangage from the Lang_xx
    /// resources: b for buttons, t for titles, m for labels and messages.
    /// </summary>
    public static class Langues
    {
        public static string Langage = "";
        /// <summary>
        /// These plain static fields are not reset when a new Form1 is built. The tests' restart
        /// helper clears Mdp and Memo state but leaves these as the last load set them.
        /// </summary>
        public static string b1 = "", b2 = "", b3 = "", b4 = "", b5 = "", b6 = "", b7 = "", b8 = "", b9 = "", b10 = "";
        public static string b11 = "", b12 = "", b13 = "", b14 = "", b15 = "", b16 = "", b17 = "", b18 = "", b19 = "", b20 = "";
        public static string b21 = "", b22 = "", b23 = "", b24 = "", b25 = "", b26 = "", b27 = "", b28 = "", b29 = "", b30 = "";
        /// <summary>
        /// The tests expect t1 to differ across all eight languages they load, so each language
        /// needs its own value here and not one copied from another language.
        /// </summary>
        public static string t1 = "", t2 = "", t3 = "", t4 = "", t5 = "", t6 = "", t7 = "", t8 = "", t9 = "", t10 = "";
        /// <summary>
        /// The tests expect m16 to be the wrong-password message ("Wrong password." in English,
        /// "Mot de passe incorrect." in French) and m22 to be filled in every language.
        /// </summary>
        public static string m1 = "", m2 = "", m3 = "", m4 = "", m5 = "", m6 = "", m7 = "", m8 = "", m9 = "", m10 = "";
        public static string m11 = "", m12 = "", m13 = "", m14 = "", m15 = "", m16 = "", m17 = "", m18 = "", m19 = "", m20 = "";
        public static string m21 = "", m22 = "", m23 = "", m24 = "", m25 = "", m26 = "", m27 = "", m28 = "", m29 = "", m30 = "";
        public static string m31 = "", m32 = "", m33 = "", m34 = "", m35 = "", m36 = "", m37 = "", m38 = "", m39 = "", m40 = "";
        public static string m41 = "", m42 = "", m43 = "", m44 = "", m45 = "", m46 = "", m47 = "", m48 = "", m49 = "", m50 = "";
        public static string m51 = "", m52 = "", m53 = "", m54 = "", m55 = "", m56 = "", m57 = "", m58 = "", m59 = "", m60 = "";
        public static string m61 = "", m62 = "", m63 = "", m64 = "", m65 = "", m66 = "", m67 = "", m68 = "", m69 = "", m70 = "";
        public static string m71 = "", m72 = "", m73 = "", m74 = "", m75 = "", m76 = "", m77 = "", m78 = "", m79 = "", m80 = "";
        public static string m81 = "", m82 = "", m83 = "", m84 = "", m85 = "", m86 = "", m87 = "", m88 = "", m89 = "", m90 = "";
        public static string m91 = "", m92 = "", m93 = "", m94 = "", m95 = "", m96 = "", m97 = "", m98 = "", m99 = "", m100 = "";
        public static string m101 = "", m102 = "", m103 = "", m104 = "", m105 = "", m106 = "", m107 = "", m108 = "", m109 = "", m110 = "";
        public static string m111 = "", m112 = "", m113 = "", m114 = "", m115 = "", m116 = "", m117 = "", m118 = "", m119 = "", m120 = "";
        public static string m121 = "", m122 = "", m123 = "", m124 = "", m125 = "", m126 = "", m127 = "", m128 = "", m129 = "", m130 = "";
        public static string m131 = "", m132 = "", m133 = "", m134 = "", m135 = "", m136 = "", m137 = "", m138 = "", m139 = "", m140 = "";
        public static string m141 = "", m142 = "", m143 = "", m144 = "", m145 = "", m146 = "", m147 = "", m148 = "", m149 = "", m150 = "";
        public static string m151 = "", m152 = "", m153 = "", m154 = "", m155 = "", m156 = "", m157 = "", m158 = "", m159 = "", m160 = "";
        public static string m161 = "", m162 = "", m163 = "", m164 = "", m165 = "", m166 = "", m167 = "", m168 = "", m169 = "", m170 = "";
        public static string m171 = "", m172 = "", m173 = "", m174 = "", m175 = "", m176 = "", m177 = "", m178 = "", m179 = "", m180 = "";
        public static string m181 = "", m182 = "", m183 = "", m184 = "", m185 = "", m186 = "", m187 = "", m188 = "", m189 = "", m190 = "";
        public static string m191 = "", m192 = "", m193 = "", m194 = "", m195 = "", m196 = "", m197 = "", m198 = "", m199 = "", m200 = "";
        public static string m201 = "", m202 = "", m203 = "", m204 = "", m205 = "", m206 = "", m207 = "", m208 = "", m209 = "", m210 = "";
        public static string m211 = "", m212 = "", m213 = "", m214 = "", m215 = "", m216 = "", m217 = "", m218 = "", m219 = "", m220 = "";
        public static string m221 = "", m222 = "", m223 = "", m224 = "", m225 = "", m226 = "", m227 = "", m228 = "", m229 = "", m230 = "";
        public static string m231 = "", m232 = "", m233 = "", m234 = "", m235 = "", m236 = "", m237 = "", m238 = "", m239 = "", m240 = "";
        public static string m241 = "", m242 = "", m243 = "", m244 = "", m245 = "", m246 = "", m247 = "", m248 = "", m249 = "", m250 = "";
        public static string m251 = "", m252 = "", m253 = "", m254 = "", m255 = "", m256 = "", m257 = "", m258 = "", m259 = "", m260 = "";
        public static string m261 = "", m262 = "", m263 = "", m264 = "", m265 = "", m266 = "", m267 = "", m268 = "", m269 = "", m270 = "";
    }
}
