/*
 * Loads a language's string table from an embedded XML resource and copies its entries into the
 * static text fields of Langues. Assigning Charge first stores the language code in
 * Langues.Langage. ChargeLangue then picks the matching resource, parses it and reads each la
 * element's B1–B30, T1–T10 and M1–M270 children into the fields of the same names. Reading Charge
 * returns whatever Langues.Langage currently holds. All values land in shared static fields, so
 * the latest load sets the text for the whole program, and a partial load leaves the rest with the
 * previous language's text.
 */
using System;
using ValdeZo.Properties;
using System.Xml;

namespace ValdeZo
{
    /// <summary>
    /// Keeps no strings of its own; every result goes into Langues, so several instances behave the
    /// same as one.
    /// </summary>
    class ChargLangage
    {
        String charge;
        /// <summary>
        /// Both the getter and the setter use Langues.Langage, so reading returns a code stored
        /// there by any other code as well.
        /// </summary>
        public String Charge
        {
            get
            {
                // Returns the stored code, not the language actually loaded: after setting "xx"
                // this reads "xx" even though the English table was loaded.
                return Langues.Langage;
            }
            set
            {
                // The code is stored before loading, so it stays even when it matches no resource
                // or when parsing the resource throws.
                Langues.Langage = value;
                // The returned string is always empty and is discarded.
                ChargeLangue(value);
            }
        }

        /// <summary>
        /// Picks the resource by exact, case-sensitive comparison, parses it with XmlDocument and
        /// copies the element text into Langues; when it does not throw, it returns an empty
        /// string.
        /// </summary>
        String ChargeLangue(String langage)
        {
            // LOAD Lang
            String Lang = Resources.Lang_en;
            // Any code not listed here, including null, an empty string or another case such as
            // "EN", keeps the English default chosen above. The checks have no else, but the codes
            // are distinct, so at most one of them replaces the default.
            if (langage == "en") Lang = Resources.Lang_en;
            if (langage == "fr") Lang = Resources.Lang_fr;
            if (langage == "de") Lang = Resources.Lang_de;
            if (langage == "it") Lang = Resources.Lang_it;
            if (langage == "pl") Lang = Resources.Lang_pl;
            if (langage == "pt") Lang = Resources.Lang_pt;
            if (langage == "es") Lang = Resources.Lang_es;
            if (langage == "nl") Lang = Resources.Lang_nl;

            // LoadXml throws on malformed text. This is outside the try, so a bad resource
            // propagates to whoever set Charge before any Langues field changes.
            XmlDocument doclang = new XmlDocument();
            doclang.LoadXml(Lang);
            // Selects every la child of a root element named LA; if the root has another name or
            // there is no la, the loop does nothing and all fields keep their earlier values.
            XmlNodeList Nodes = doclang.SelectNodes("/LA/la");
            // With several la elements each one overwrites the same fields in turn, so for every
            // field the last la that reaches it wins.
            foreach (XmlNode l in Nodes)
            {
                // The try covers one la element. The indexer l[name] returns the first child
                // element with that exact name, or null when there is none, and reading InnerText
                // on null throws into the empty catch below. Example: if an la lacks M50, fields
                // b1 through m49 take the new text, while m50 through m270 keep the previous
                // language's text, because the later lines are never reached.
                try
                {
                    // InnerText joins the text of all descendants, so markup nested inside an
                    // element is flattened to plain text; an empty element yields an empty string,
                    // not null.
                    Langues.b1 = l["B1"].InnerText;
                    Langues.b2 = l["B2"].InnerText;
                    Langues.b3 = l["B3"].InnerText;
                    Langues.b4 = l["B4"].InnerText;
                    Langues.b5 = l["B5"].InnerText;
                    Langues.b6 = l["B6"].InnerText;
                    Langues.b7 = l["B7"].InnerText;
                    Langues.b8 = l["B8"].InnerText;
                    Langues.b9 = l["B9"].InnerText;
                    Langues.b10 = l["B10"].InnerText;
                    Langues.b11 = l["B11"].InnerText;
                    Langues.b12 = l["B12"].InnerText;
                    Langues.b13 = l["B13"].InnerText;
                    Langues.b14 = l["B14"].InnerText;
                    Langues.b15 = l["B15"].InnerText;
                    Langues.b16 = l["B16"].InnerText;
                    Langues.b17 = l["B17"].InnerText;
                    Langues.b18 = l["B18"].InnerText;
                    Langues.b19 = l["B19"].InnerText;
                    Langues.b20 = l["B20"].InnerText;
                    Langues.b21 = l["B21"].InnerText;
                    Langues.b22 = l["B22"].InnerText;
                    Langues.b23 = l["B23"].InnerText;
                    Langues.b24 = l["B24"].InnerText;
                    Langues.b25 = l["B25"].InnerText;
                    Langues.b26 = l["B26"].InnerText;
                    Langues.b27 = l["B27"].InnerText;
                    Langues.b28 = l["B28"].InnerText;
                    Langues.b29 = l["B29"].InnerText;
                    Langues.b30 = l["B30"].InnerText;

                    // The T group is read only after all thirty B elements, so a missing B element
                    // also leaves every T and M field unchanged.
                    Langues.t1 = l["T1"].InnerText;
                    Langues.t2 = l["T2"].InnerText;
                    Langues.t3 = l["T3"].InnerText;
                    Langues.t4 = l["T4"].InnerText;
                    Langues.t5 = l["T5"].InnerText;
                    Langues.t6 = l["T6"].InnerText;
                    Langues.t7 = l["T7"].InnerText;
                    Langues.t8 = l["T8"].InnerText;
                    Langues.t9 = l["T9"].InnerText;
                    Langues.t10 = l["T10"].InnerText;

                    // M1–M270 follow in numeric order, and that order decides which fields a
                    // missing element leaves untouched: everything after the gap.
                    Langues.m1 = l["M1"].InnerText;
                    Langues.m2 = l["M2"].InnerText;
                    Langues.m3 = l["M3"].InnerText;
                    Langues.m4 = l["M4"].InnerText;
                    Langues.m5 = l["M5"].InnerText;
                    Langues.m6 = l["M6"].InnerText;
                    Langues.m7 = l["M7"].InnerText;
                    Langues.m8 = l["M8"].InnerText;
                    Langues.m9 = l["M9"].InnerText;
                    Langues.m10 = l["M10"].InnerText;
                    Langues.m11 = l["M11"].InnerText;
                    Langues.m12 = l["M12"].InnerText;
                    Langues.m13 = l["M13"].InnerText;
                    Langues.m14 = l["M14"].InnerText;
                    Langues.m15 = l["M15"].InnerText;
                    Langues.m16 = l["M16"].InnerText;
                    Langues.m17 = l["M17"].InnerText;
                    Langues.m18 = l["M18"].InnerText;
                    Langues.m19 = l["M19"].InnerText;
                    Langues.m20 = l["M20"].InnerText;
                    Langues.m21 = l["M21"].InnerText;
                    Langues.m22 = l["M22"].InnerText;
                    Langues.m23 = l["M23"].InnerText;
                    Langues.m24 = l["M24"].InnerText;
                    Langues.m25 = l["M25"].InnerText;
                    Langues.m26 = l["M26"].InnerText;
                    Langues.m27 = l["M27"].InnerText;
                    Langues.m28 = l["M28"].InnerText;
                    Langues.m29 = l["M29"].InnerText;
                    Langues.m30 = l["M30"].InnerText;
                    Langues.m31 = l["M31"].InnerText;
                    Langues.m32 = l["M32"].InnerText;
                    Langues.m33 = l["M33"].InnerText;
                    Langues.m34 = l["M34"].InnerText;
                    Langues.m35 = l["M35"].InnerText;
                    Langues.m36 = l["M36"].InnerText;
                    Langues.m37 = l["M37"].InnerText;
                    Langues.m38 = l["M38"].InnerText;
                    Langues.m39 = l["M39"].InnerText;
                    Langues.m40 = l["M40"].InnerText;
                    Langues.m41 = l["M41"].InnerText;
                    Langues.m42 = l["M42"].InnerText;
                    Langues.m43 = l["M43"].InnerText;
                    Langues.m44 = l["M44"].InnerText;
                    Langues.m45 = l["M45"].InnerText;
                    Langues.m46 = l["M46"].InnerText;
                    Langues.m47 = l["M47"].InnerText;
                    Langues.m48 = l["M48"].InnerText;
                    Langues.m49 = l["M49"].InnerText;
                    Langues.m50 = l["M50"].InnerText;
                    Langues.m51 = l["M51"].InnerText;
                    Langues.m52 = l["M52"].InnerText;
                    Langues.m53 = l["M53"].InnerText;
                    Langues.m54 = l["M54"].InnerText;
                    Langues.m55 = l["M55"].InnerText;
                    Langues.m56 = l["M56"].InnerText;
                    Langues.m57 = l["M57"].InnerText;
                    Langues.m58 = l["M58"].InnerText;
                    Langues.m59 = l["M59"].InnerText;
                    Langues.m60 = l["M60"].InnerText;
                    Langues.m61 = l["M61"].InnerText;
                    Langues.m62 = l["M62"].InnerText;
                    Langues.m63 = l["M63"].InnerText;
                    Langues.m64 = l["M64"].InnerText;
                    Langues.m65 = l["M65"].InnerText;
                    Langues.m66 = l["M66"].InnerText;
                    Langues.m67 = l["M67"].InnerText;
                    Langues.m68 = l["M68"].InnerText;
                    Langues.m69 = l["M69"].InnerText;
                    Langues.m70 = l["M70"].InnerText;
                    Langues.m71 = l["M71"].InnerText;
                    Langues.m72 = l["M72"].InnerText;
                    Langues.m73 = l["M73"].InnerText;
                    Langues.m74 = l["M74"].InnerText;
                    Langues.m75 = l["M75"].InnerText;
                    Langues.m76 = l["M76"].InnerText;
                    Langues.m77 = l["M77"].InnerText;
                    Langues.m78 = l["M78"].InnerText;
                    Langues.m79 = l["M79"].InnerText;
                    Langues.m80 = l["M80"].InnerText;
                    Langues.m81 = l["M81"].InnerText;
                    Langues.m82 = l["M82"].InnerText;
                    Langues.m83 = l["M83"].InnerText;
                    Langues.m84 = l["M84"].InnerText;
                    Langues.m85 = l["M85"].InnerText;
                    Langues.m86 = l["M86"].InnerText;
                    Langues.m87 = l["M87"].InnerText;
                    Langues.m88 = l["M88"].InnerText;
                    Langues.m89 = l["M89"].InnerText;
                    Langues.m90 = l["M90"].InnerText;
                    Langues.m91 = l["M91"].InnerText;
                    Langues.m92 = l["M92"].InnerText;
                    Langues.m93 = l["M93"].InnerText;
                    Langues.m94 = l["M94"].InnerText;
                    Langues.m95 = l["M95"].InnerText;
                    Langues.m96 = l["M96"].InnerText;
                    Langues.m97 = l["M97"].InnerText;
                    Langues.m98 = l["M98"].InnerText;
                    Langues.m99 = l["M99"].InnerText;

                    // Numbering continues past 99 with no gap. Each name must exist in every
                    // language resource, or the rest of this list is skipped for that language.
                    Langues.m100 = l["M100"].InnerText;
                    Langues.m101 = l["M101"].InnerText;
                    Langues.m102 = l["M102"].InnerText;
                    Langues.m103 = l["M103"].InnerText;
                    Langues.m104 = l["M104"].InnerText;
                    Langues.m105 = l["M105"].InnerText;
                    Langues.m106 = l["M106"].InnerText;
                    Langues.m107 = l["M107"].InnerText;
                    Langues.m108 = l["M108"].InnerText;
                    Langues.m109 = l["M109"].InnerText;

                    Langues.m110 = l["M110"].InnerText;
                    Langues.m111 = l["M111"].InnerText;
                    Langues.m112 = l["M112"].InnerText;
                    Langues.m113 = l["M113"].InnerText;
                    Langues.m114 = l["M114"].InnerText;
                    Langues.m115 = l["M115"].InnerText;
                    Langues.m116 = l["M116"].InnerText;
                    Langues.m117 = l["M117"].InnerText;
                    Langues.m118 = l["M118"].InnerText;
                    Langues.m119 = l["M119"].InnerText;

                    Langues.m120 = l["M120"].InnerText;
                    Langues.m121 = l["M121"].InnerText;
                    Langues.m122 = l["M122"].InnerText;
                    Langues.m123 = l["M123"].InnerText;
                    Langues.m124 = l["M124"].InnerText;
                    Langues.m125 = l["M125"].InnerText;
                    Langues.m126 = l["M126"].InnerText;
                    Langues.m127 = l["M127"].InnerText;
                    Langues.m128 = l["M128"].InnerText;
                    Langues.m129 = l["M129"].InnerText;

                    Langues.m130 = l["M130"].InnerText;
                    Langues.m131 = l["M131"].InnerText;
                    Langues.m132 = l["M132"].InnerText;
                    Langues.m133 = l["M133"].InnerText;
                    Langues.m134 = l["M134"].InnerText;
                    Langues.m135 = l["M135"].InnerText;
                    Langues.m136 = l["M136"].InnerText;
                    Langues.m137 = l["M137"].InnerText;
                    Langues.m138 = l["M138"].InnerText;
                    Langues.m139 = l["M139"].InnerText;
                    Langues.m140 = l["M140"].InnerText;
                    Langues.m141 = l["M141"].InnerText;
                    Langues.m142 = l["M142"].InnerText;
                    Langues.m143 = l["M143"].InnerText;
                    Langues.m144 = l["M144"].InnerText;
                    Langues.m145 = l["M145"].InnerText;
                    Langues.m146 = l["M146"].InnerText;
                    Langues.m147 = l["M147"].InnerText;
                    Langues.m148 = l["M148"].InnerText;
                    Langues.m149 = l["M149"].InnerText;

                    Langues.m150 = l["M150"].InnerText;
                    Langues.m151 = l["M151"].InnerText;
                    Langues.m152 = l["M152"].InnerText;
                    Langues.m153 = l["M153"].InnerText;
                    Langues.m154 = l["M154"].InnerText;
                    Langues.m155 = l["M155"].InnerText;
                    Langues.m156 = l["M156"].InnerText;
                    Langues.m157 = l["M157"].InnerText;
                    Langues.m158 = l["M158"].InnerText;
                    Langues.m159 = l["M159"].InnerText;

                    Langues.m160 = l["M160"].InnerText;
                    Langues.m161 = l["M161"].InnerText;
                    Langues.m162 = l["M162"].InnerText;
                    Langues.m163 = l["M163"].InnerText;
                    Langues.m164 = l["M164"].InnerText;
                    Langues.m165 = l["M165"].InnerText;
                    Langues.m166 = l["M166"].InnerText;
                    Langues.m167 = l["M167"].InnerText;
                    Langues.m168 = l["M168"].InnerText;
                    Langues.m169 = l["M169"].InnerText;

                    Langues.m170 = l["M170"].InnerText;
                    Langues.m171 = l["M171"].InnerText;
                    Langues.m172 = l["M172"].InnerText;
                    Langues.m173 = l["M173"].InnerText;
                    Langues.m174 = l["M174"].InnerText;
                    Langues.m175 = l["M175"].InnerText;
                    Langues.m176 = l["M176"].InnerText;
                    Langues.m177 = l["M177"].InnerText;
                    Langues.m178 = l["M178"].InnerText;
                    Langues.m179 = l["M179"].InnerText;

                    Langues.m180 = l["M180"].InnerText;
                    Langues.m181 = l["M181"].InnerText;
                    Langues.m182 = l["M182"].InnerText;
                    Langues.m183 = l["M183"].InnerText;
                    Langues.m184 = l["M184"].InnerText;
                    Langues.m185 = l["M185"].InnerText;
                    Langues.m186 = l["M186"].InnerText;
                    Langues.m187 = l["M187"].InnerText;
                    Langues.m188 = l["M188"].InnerText;
                    Langues.m189 = l["M189"].InnerText;

                    Langues.m190 = l["M190"].InnerText;
                    Langues.m191 = l["M191"].InnerText;
                    Langues.m192 = l["M192"].InnerText;
                    Langues.m193 = l["M193"].InnerText;
                    Langues.m194 = l["M194"].InnerText;
                    Langues.m195 = l["M195"].InnerText;
                    Langues.m196 = l["M196"].InnerText;
                    Langues.m197 = l["M197"].InnerText;
                    Langues.m198 = l["M198"].InnerText;
                    Langues.m199 = l["M199"].InnerText;

                    Langues.m200 = l["M200"].InnerText;
                    Langues.m201 = l["M201"].InnerText;
                    Langues.m202 = l["M202"].InnerText;
                    Langues.m203 = l["M203"].InnerText;
                    Langues.m204 = l["M204"].InnerText;
                    Langues.m205 = l["M205"].InnerText;
                    Langues.m206 = l["M206"].InnerText;
                    Langues.m207 = l["M207"].InnerText;
                    Langues.m208 = l["M208"].InnerText;
                    Langues.m209 = l["M209"].InnerText;

                    Langues.m210 = l["M210"].InnerText;
                    Langues.m211 = l["M211"].InnerText;
                    Langues.m212 = l["M212"].InnerText;
                    Langues.m213 = l["M213"].InnerText;
                    Langues.m214 = l["M214"].InnerText;
                    Langues.m215 = l["M215"].InnerText;
                    Langues.m216 = l["M216"].InnerText;
                    Langues.m217 = l["M217"].InnerText;
                    Langues.m218 = l["M218"].InnerText;
                    Langues.m219 = l["M219"].InnerText;

                    Langues.m220 = l["M220"].InnerText;
                    Langues.m221 = l["M221"].InnerText;
                    Langues.m222 = l["M222"].InnerText;
                    Langues.m223 = l["M223"].InnerText;
                    Langues.m224 = l["M224"].InnerText;
                    Langues.m225 = l["M225"].InnerText;
                    Langues.m226 = l["M226"].InnerText;
                    Langues.m227 = l["M227"].InnerText;
                    Langues.m228 = l["M228"].InnerText;
                    Langues.m229 = l["M229"].InnerText;
                    Langues.m230 = l["M230"].InnerText;
                    Langues.m231 = l["M231"].InnerText;
                    Langues.m232 = l["M232"].InnerText;
                    Langues.m233 = l["M233"].InnerText;
                    Langues.m234 = l["M234"].InnerText;
                    Langues.m235 = l["M235"].InnerText;
                    Langues.m236 = l["M236"].InnerText;
                    Langues.m237 = l["M237"].InnerText;
                    Langues.m238 = l["M238"].InnerText;
                    Langues.m239 = l["M239"].InnerText;

                    Langues.m240 = l["M240"].InnerText;
                    Langues.m241 = l["M241"].InnerText;
                    Langues.m242 = l["M242"].InnerText;
                    Langues.m243 = l["M243"].InnerText;
                    Langues.m244 = l["M244"].InnerText;
                    Langues.m245 = l["M245"].InnerText;
                    Langues.m246 = l["M246"].InnerText;
                    Langues.m247 = l["M247"].InnerText;
                    Langues.m248 = l["M248"].InnerText;
                    Langues.m249 = l["M249"].InnerText;

                    Langues.m250 = l["M250"].InnerText;
                    Langues.m251 = l["M251"].InnerText;
                    Langues.m252 = l["M252"].InnerText;
                    Langues.m253 = l["M253"].InnerText;
                    Langues.m254 = l["M254"].InnerText;
                    Langues.m255 = l["M255"].InnerText;
                    Langues.m256 = l["M256"].InnerText;
                    Langues.m257 = l["M257"].InnerText;
                    Langues.m258 = l["M258"].InnerText;
                    Langues.m259 = l["M259"].InnerText;

                    Langues.m260 = l["M260"].InnerText;
                    Langues.m261 = l["M261"].InnerText;
                    Langues.m262 = l["M262"].InnerText;
                    Langues.m263 = l["M263"].InnerText;
                    Langues.m264 = l["M264"].InnerText;
                    Langues.m265 = l["M265"].InnerText;
                    Langues.m266 = l["M266"].InnerText;
                    Langues.m267 = l["M267"].InnerText;
                    Langues.m268 = l["M268"].InnerText;
                    Langues.m269 = l["M269"].InnerText;

                    // M270 is the last entry read. A new string needs a field in Langues, a line
                    // here and an element in every Lang_ resource; placing it last means that a
                    // resource lacking it leaves only that one field stale.
                    Langues.m270 = l["M270"].InnerText;
                }
                catch { }
            }
            // The result carries no information; the work is the set of assignments to Langues
            // above.
            return "";
        }
    }
}
