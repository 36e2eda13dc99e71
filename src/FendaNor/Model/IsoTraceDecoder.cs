/*
 * Decodes an ISO traceability barcode of 26 or 40 characters into a TraceabilityDetails object.
 * ISODecode slices the text into fixed fields at the start offsets held in CodeDigit. It reads
 * flags folded into certain digits to pick one of two encodings and one of three diameter modes,
 * and subtracts those flags out. It then maps each field through the static lookup tables and
 * verifies a weighted check digit when a flag asks for it. Any malformed field ends in an
 * exception, and IsISOValid turns any exception into false. The lookup dictionaries are shared,
 * and the decoder keeps no other state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace FendaNor.Model
{
    public static class ISOTraceDecoder
    {
        /// <summary>
        /// Runs the full decode and discards the result, so a barcode counts as valid only if every
        /// field decodes; any exception type, including format and missing-key errors, yields
        /// false.
        /// </summary>
        public static bool IsISOValid(string barcode)
        {
            try
            {
                ISODecode(barcode);
            }  catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fails fast on empty input or a wrong length, then makes three passes over one dictionary
        /// of field strings: slice, strip flag offsets, translate.
        /// </summary>
        public static TraceabilityDetails ISODecode(string barcode)
        {
            #region check value specifics
            // Both defaults are overwritten below before they are read.
            EncodingUsed encodingUsed = EncodingUsed.Type1;

            DiaOffset diaOffset = DiaOffset.TwoDia;
            #endregion

            TraceabilityDetails trc = new TraceabilityDetails();
            // Only the Type1 manufacturer flag can turn this on; Type2 codes keep it false, so
            // their check digit is never verified.
            trc.ISOHasChecksum = false;

            trc.Barcode = barcode;
            // A lone dash is rejected the same way as an empty string.
            if (string.IsNullOrWhiteSpace(barcode) || (barcode == "-"))
            {
                throw new ArgumentException("No traceability barcode");
            }

            // Only 26 and 40 characters are accepted, and 40 marks a pipe code. All fields come
            // from the first 26 positions, except the checksum field, which takes everything from
            // index 25 to the end.
            int length = trc.Barcode.Count();

            if (length == 26)
            {
                trc.ISOIsPipe = false;
            }
            else if (length == 40)
            {
                trc.ISOIsPipe = true;
            }
            else
            {
                throw new ArgumentException("Barcode is not ISO length");
            }

            // The slicing loop takes its key order from this enumeration, so entries must stay in
            // ascending offset order.
            Dictionary<CodeDigit, string> codeDigitValues = new Dictionary<CodeDigit, string>
            {
                { CodeDigit.Manufacturer, "" },
                { CodeDigit.Component, "" },
                { CodeDigit.Diameter, "" },
                { CodeDigit.ProdBatch, "" },
                { CodeDigit.ProdSite, "" },
                { CodeDigit.SDR, "" },
                { CodeDigit.PECompound, "" },
                { CodeDigit.MaterialType, "" },
                { CodeDigit.PEDesignation, "" },
                { CodeDigit.MFR, "" },
                { CodeDigit.Checksum, "" }
            };

            List<CodeDigit> keyOrder = codeDigitValues.Keys.ToList();
            // Each field's width is the next key's offset minus its own, and the last key takes
            // the rest: manufacturer 4, component 2, diameter 3, batch 6, site 2, SDR 1, compound
            // 4, material 1, designation 1, MFR 1, checksum 1 or 15.
            for (int i = 0; i<keyOrder.Count; i++)
            {
                CodeDigit key = keyOrder[i];
                int index = (int)keyOrder[i];
                if (i + 1 < keyOrder.Count)
                {
                    int diff = (int)keyOrder[i + 1] - index;
                    codeDigitValues[key] = barcode.Substring(index, diff);
                }
                else
                {
                    codeDigitValues[key] = barcode.Substring(index);
                    break;
                }
            }

            #region determine if it's encoded the first method or the second
            // Convert.ToInt32 throws on non-digit text, which aborts the decode. A component of 50
            // or more marks the second encoding and carries the real component number plus 50, so
            // "57" becomes Type2 with component 7.
            int componentValue = Convert.ToInt32(codeDigitValues[CodeDigit.Component]);

            if (componentValue >= 50)
            {
                encodingUsed = EncodingUsed.Type2;
                codeDigitValues[CodeDigit.Component] = (componentValue - 50).ToString();
            }
            else
            {
                encodingUsed = EncodingUsed.Type1;
            }
            #endregion

            #region digitize the manufacturer if necessary
            // In Type1 the manufacturer digits carry two flags. The first digit's band selects the
            // diameter mode (0–2 two coded sizes, 3–5 metric, 6–9 imperial), and a third digit of
            // 3 or more marks a check digit. Both flags are subtracted out: "4215" gives metric
            // mode, no checksum and the digits "1215".
            if (encodingUsed == EncodingUsed.Type1)
            {
                int ACounter = Convert.ToInt32(codeDigitValues[CodeDigit.Manufacturer].Substring(0, 1));
                int A = Convert.ToInt32(codeDigitValues[CodeDigit.Manufacturer].Substring(1, 1));
                int checksum = Convert.ToInt32(codeDigitValues[CodeDigit.Manufacturer].Substring(2, 1));
                int C = Convert.ToInt32(codeDigitValues[CodeDigit.Manufacturer].Substring(3, 1));

                StringBuilder Adigit = new StringBuilder();

                if ((ACounter >= 3) && (ACounter < 6))
                {
                    diaOffset = DiaOffset.MetDia;
                    ACounter = ACounter - 3;
                }
                else if (ACounter >= 6)
                {
                    diaOffset = DiaOffset.ImpDia;
                    ACounter = ACounter - 6;
                }
                else
                {
                    diaOffset = DiaOffset.TwoDia;
                }

                if (checksum >= 3)
                {
                    trc.ISOHasChecksum = true;
                    checksum = checksum - 3;
                }

                Adigit.Append(ACounter.ToString());
                Adigit.Append(A.ToString());
                Adigit.Append(checksum.ToString());
                Adigit.Append(C.ToString());

                codeDigitValues[CodeDigit.Manufacturer] = Adigit.ToString();
            }
            else if (encodingUsed == EncodingUsed.Type2)
            {
                // Type2 has no manufacturer flags; the material-type digit carries the diameter
                // mode instead, in the same 0–2, 3–5 and 6–9 bands, and the reduced value replaces
                // the stored digit.
                int ptmaterialType = Convert.ToInt32(codeDigitValues[CodeDigit.MaterialType]);
                // conduct a dia check
                if ((ptmaterialType >= 3) && (ptmaterialType < 6))
                {
                    diaOffset = DiaOffset.MetDia;
                    ptmaterialType = ptmaterialType - 3;
                }
                else if (ptmaterialType >= 6)
                {
                    diaOffset = DiaOffset.ImpDia;
                    ptmaterialType = ptmaterialType - 6;
                }
                else
                {
                    diaOffset = DiaOffset.TwoDia;
                }

                codeDigitValues[CodeDigit.MaterialType] = ptmaterialType.ToString();
            }
            #endregion

            #region start assigning "real" values
            // Fields are visited in offset order, and every flag has been removed by now, so each
            // case sees the plain value.
            foreach (var kvp in keyOrder)
            {
                switch (kvp)
                {
                    case CodeDigit.Manufacturer:
                        // The field holds two 2-digit letter indexes: "1215" gives keys 12 and 15
                        // and so "LO". The bound check only rejects keys above 29; a key of 00
                        // passes it but has no entry, so the indexer throws instead.
                        int manukey1 = Convert.ToInt32(codeDigitValues[kvp].Substring(0, 2));
                        int manukey2 = Convert.ToInt32(codeDigitValues[kvp].Substring(2, 2));

                        if ((manukey1 > AlphaLookup.Count()) || (manukey2 > AlphaLookup.Count()))
                        {
                            throw new ArgumentException("Bad manufacturer character");
                        }
                        else
                        {
                            StringBuilder manutemp = new StringBuilder();
                            manutemp.Append(AlphaLookup[manukey1]);
                            manutemp.Append(AlphaLookup[manukey2]);
                            trc.ISOManufacturer = manutemp.ToString();
                        }
                        break;
                    case CodeDigit.Component:
                        // Component codes run from 1 to 29. Values above 29 are rejected by the
                        // check, while 0 passes it and fails in the indexer.
                        if (Convert.ToInt32(codeDigitValues[kvp]) > ComponentLookup.Count())
                        {
                            throw new ArgumentException("Bad component type");
                        }
                        else
                        {
                            trc.ISOComponent = ComponentLookup[Convert.ToInt32(codeDigitValues[kvp])];
                        }
                        break;
                    case CodeDigit.Diameter:
                        // The diameter is three digits. In two-size mode it packs two table
                        // indexes as first × 31 + second, and Type2 adds 1 on top; in metric or
                        // imperial mode the digits are the size itself.
                        int rawDia = Convert.ToInt32(codeDigitValues[kvp]);
                        int dia1 = 0;
                        int dia2 = 0;

                        switch (diaOffset)
                        {

                            case DiaOffset.TwoDia:
                                double remainder;
                                switch (encodingUsed)
                                {
                                    case EncodingUsed.Type1:
                                        // Example: 133 / 31 is 4.29…, and the fractional part
                                        // times 31 gives 9, so indexes 4 and 9 map to 32mm and
                                        // 90mm. Rounding absorbs floating-point error from the
                                        // split. An index of 0 on either side is rejected.
                                        remainder = rawDia / 31d;
                                        remainder = remainder - Math.Truncate(rawDia / 31d);
                                        dia1 = (int)(Math.Round(rawDia / 31d - remainder));
                                        dia2 = (int)(Math.Round((remainder * 31)));
                                        if (dia1 == 0 || dia2 == 0) 
                                        {
                                            throw new ArgumentException("Bad diameter");
                                        }
                                        trc.ISODiameter1 = MetricFactorLookup[dia1];
                                        trc.ISODiameter2 = MetricFactorLookup[dia2];
                                        break;
                                    case EncodingUsed.Type2:                                    
                                        // Example: 75 minus 1 is 74 = 2 × 31 + 12, giving 1" and
                                        // ¾". Indexes 4–10 and 26–30 have no imperial entry, so
                                        // the indexer throws for them.
                                        remainder = (rawDia - 1) / 31d;
                                        remainder = remainder - Math.Truncate((rawDia - 1) / 31d);
                                        dia1 = (int)(Math.Round((rawDia - 1) / 31d - remainder));
                                        dia2 = (int)(Math.Round((remainder * 31)));
                                        if (dia1 == 0 || dia2 == 0)
                                        {
                                            throw new ArgumentException("Bad diameter");
                                        }
                                        trc.ISODiameter1 = ImpFactorLookup[dia1];
                                        trc.ISODiameter2 = ImpFactorLookup[dia2];
                                        break;
                                    default:
                                        throw new ArgumentException("Corrupted code");
                                }
                                break;
                            case DiaOffset.MetDia:
                                // The three digits are shown as-is with a unit and leading zeros
                                // trimmed, so "063" becomes "63mm", and both diameters get the
                                // same text; "000" trims to just "mm".
                                trc.ISODiameter1 = (codeDigitValues[kvp] + "mm").TrimStart('0');
                                trc.ISODiameter2 = (codeDigitValues[kvp] + "mm").TrimStart('0');
                                break;
                            case DiaOffset.ImpDia:
                                // This works like the metric case but adds an inch mark, so "012"
                                // becomes 12".
                                trc.ISODiameter1 = (codeDigitValues[kvp] + "\"").TrimStart('0');
                                trc.ISODiameter2 = (codeDigitValues[kvp] + "\"").TrimStart('0');
                                break;
                        }
                        break;

                    case CodeDigit.ProdBatch:
                        // Batch and site are kept verbatim, leading zeros included, with no check
                        // on their content.
                        trc.ISOProdBatch = codeDigitValues[kvp];
                        break;
                    case CodeDigit.ProdSite:
                        trc.ISOProdSite = codeDigitValues[kvp];
                        break;
                    case CodeDigit.SDR:
                        // SDR is a single digit and all of 0–9 are in the table, so a digit never
                        // fails here; a non-digit makes Convert.ToInt32 throw.
                        if (Convert.ToInt32(codeDigitValues[kvp]) > SDRLookup.Count())
                        {
                            throw new ArgumentException("Bad SDR");
                        }
                        else
                        {
                            trc.ISOSDRValue = SDRLookup[Convert.ToInt32(codeDigitValues[kvp])];
                        }
                        break;
                    case CodeDigit.PECompound:
                        if (encodingUsed == EncodingUsed.Type1)
                        {
                            // In Type1 the first two compound digits are a letter index and the
                            // last two are kept as text, so "0312" gives "C12"; Type2 keeps all
                            // four digits unchanged.
                            int ptcpk1 = Convert.ToInt32(codeDigitValues[kvp].Substring(0, 2));
                            string ptcpk2 = codeDigitValues[kvp].Substring(2, 2);

                            if (ptcpk1 > AlphaLookup.Count())
                            {
                                throw new ArgumentException("Bad PE compound type");
                            }
                            else
                            {
                                StringBuilder ptcptemp = new StringBuilder();
                                ptcptemp.Append(AlphaLookup[ptcpk1]);
                                ptcptemp.Append(ptcpk2);
                                trc.ISOPECompound = ptcptemp.ToString();
                            }
                        }
                        else
                        {
                            trc.ISOPECompound = codeDigitValues[kvp];
                        }
                        break;
                    case CodeDigit.MaterialType:
                        // Only 0–2 have entries. Values above 3 throw "Bad material type", while 3
                        // passes the bound check and fails in the indexer. In Type1 the digit is
                        // never reduced, so any of 3–9 fails.
                        if (Convert.ToInt32(codeDigitValues[kvp]) > MatTypeLookup.Count())
                        {
                            throw new ArgumentException("Bad material type");
                        }
                        else
                        {
                            trc.ISOMaterialType = MatTypeLookup[Convert.ToInt32(codeDigitValues[kvp])];
                        }
                        break;
                    case CodeDigit.PEDesignation:
                        // The bound check converts the digit to int, but the lookup uses the
                        // string itself. All ten single digits are keys, so only a non-digit can
                        // fail, inside Convert.ToInt32.
                        if (Convert.ToInt32(codeDigitValues[kvp]) > PEDesLookup.Count())
                        {
                            throw new ArgumentException("Bad PE designation");
                        }
                        else
                        {
                            trc.ISOPEDesignation = PEDesLookup[codeDigitValues[kvp]];
                        }
                        break;
                    case CodeDigit.MFR:
                        // MFR has an entry for every digit 0–9, so only non-digit text can fail
                        // here.
                        if (Convert.ToInt32(codeDigitValues[kvp])>MFRLookup.Count())
                        {
                            throw new ArgumentException("Bad MFR");
                        }
                        else
                        {
                            trc.ISOMFR = MFRLookup[Convert.ToInt32(codeDigitValues[kvp])];
                        }
                        break;
                    case CodeDigit.Checksum:
                        // The weighted sum counts 1-based odd positions three times and even
                        // positions once, skipping the 26th character, which is the check digit
                        // itself. The loop walks the whole string, so for 40-character input
                        // positions 27–40 are also summed.
                        if (trc.ISOHasChecksum)
                        {
                            List<char> ptipeCheck = barcode.ToList();

                            int oddSum = 0;
                            int evenSum = 0;
                            int i = 1;
                            foreach (char c in ptipeCheck)
                            {


                                if ((i % 2 != 0) && (i != 26))
                                {
                                    oddSum = oddSum + (int)Char.GetNumericValue(c);
                                }

                                if ((i % 2 == 0) && (i != 26))
                                {
                                    evenSum = evenSum + (int)Char.GetNumericValue(c);
                                }
                                i++;
                            }

                            // The check digit is the amount needed to reach the next multiple of
                            // ten: an odd sum of 40 and an even sum of 35 give 155, which needs 5.
                            // A sum already ending in 0 gives 0.
                            int sumVal = oddSum * 3 + evenSum;
                            int shortSum = 0;
                            while (sumVal % 10 != 0)
                            {
                                sumVal = sumVal + 1;
                                shortSum = shortSum + 1;
                            }

                            // Char.GetNumericValue returns -1 for a non-digit, which never equals
                            // the 0–9 result, so a non-digit check character always fails.
                            if ((int)Char.GetNumericValue(ptipeCheck[25]) == shortSum)
                            {
                                trc.ISOChecksum = shortSum.ToString();
                            }
                            else
                            {
                                throw new ArgumentException("Checksum failure");
                            }
                        }
                        break;

                }
            }
            #endregion

            return trc;
        }

        /// <summary>
        /// The letter table is indexed 1–29: A–Z, then three symbols. The field is readonly, but
        /// the dictionary it points to can still be changed by any caller, and every decode reads
        /// this shared instance.
        /// </summary>
        static public readonly Dictionary<int, char> AlphaLookup = new Dictionary<int, char>()
        {
            {1,'A'},
            {2,'B'},
            {3,'C'},
            {4,'D'},
            {5,'E'},
            {6,'F'},
            {7,'G'},
            {8,'H'},
            {9,'I'},
            {10,'J'},
            {11,'K'},
            {12,'L'},
            {13,'M'},
            {14,'N'},
            {15,'O'},
            {16,'P'},
            {17,'Q'},
            {18,'R'},
            {19,'S'},
            {20,'T'},
            {21,'U'},
            {22,'V'},
            {23,'W'},
            {24,'X'},
            {25,'Y'},
            {26,'Z'},
            {27,'+'},
            {28, '□'},
            {29, '■' }
        };

        /// <summary>
        /// Component names for codes 1–29; there is no entry for 0.
        /// </summary>
        static public readonly Dictionary<int, string> ComponentLookup = new Dictionary<int, string>()
        {
            {1, "Pipe, straight"},
            {2, "Pipe, coiled"},
            {3, "Coupler"},
            {4, "Tapping saddle"},
            {5, "Branching saddle"},
            {6, "Elbow, 90°"},
            {7, "Elbow, 45°"},
            {8, "Elbow, undefined"},
            {9, "Tee"},
            {10, "End cap"},
            {11, "Reducer"},
            {12, "Swept bend"},
            {13, "Flange adapter"},
            {14, "Mechanical fitting"},
            {15, "PE-body valve, quarter-turn (QT)"},
            {16, "Pe-body valve, multi-turn (MT)"},
            {17, @"Non-PE-body valve, QT"},
            {18, "Non-PE-body valve, MT"},
            {19, "Repair fitting"},
            {20, "Transition fitting"},
            {21, "Wall channel, rigid"},
            {22, "Wall channel, flexible"},
            {23, "Pressure tapping valve"},
            {24, "Ventilation end cap"},
            {25, "Stop-off saddle"},
            {26, "Cap for tapping saddle"},
            {27, "PE/steel transition fitting"},
            {28, "PE/brass transition fitting"},
            {29, "Excess-flow valve"}
        };

        
        /// <summary>
        /// Metric size table for two-size mode, indexed 1–31, with 31 as an open-ended upper band.
        /// </summary>
        static public readonly Dictionary<int, string> MetricFactorLookup = new Dictionary<int, string>()
        {
            {1, "16mm"},
            {2, "20mm"},
            {3, "25mm"},
            {4, "32mm"},
            {5, "40mm"},
            {6, "50mm"},
            {7, "63mm"},
            {8, "75mm"},
            {9, "90mm"},
            {10, "110mm"},
            {11, "125mm"},
            {12, "140mm"},
            {13, "160mm"},
            {14, "180mm"},
            {15, "200mm"},
            {16, "225mm"},
            {17, "250mm"},
            {18, "280mm"},
            {19, "315mm"},
            {20, "355mm"},
            {21, "400mm"},
            {22, "450mm"},
            {23, "500mm"},
            {24, "560mm"},
            {25, "630mm"},
            {26, "710mm"},
            {27, "800mm"},
            {28, "900mm"},
            {29, "1000mm"},
            {30, "1200mm"},
            {31, "≥ 1400mm"}
        };

        /// <summary>
        /// Only indexes 1–3 and 11–25 are defined, and several labels appear under two indexes,
        /// such as ½" at 1 and 11.
        /// </summary>
        static public readonly Dictionary<int, string> ImpFactorLookup = new Dictionary<int, string>()
        {
            {1, "½\""},
            {2, "1\""},
            {3, "1 ¼\""},
            {11, "½\""},
            {12, "¾\""},
            {13, "1\""},
            {14, "1 ¼\""},
            {15, "1 ½\""},
            {16, "2\""},
            {17, "3\""},
            {18, "4\""},
            {19, "6\""},
            {20, "8\""},
            {21, "10\""},
            {22, "11\""},
            {23, "12\""},
            {24, "13\""},
            {25, "14\""}
        };

        /// <summary>
        /// Covers every digit 0–9, with 0 and 9 as open-ended bands.
        /// </summary>
        static public readonly Dictionary<int, string> SDRLookup = new Dictionary<int, string>()
        {
            {0, "> 33"},
            {1, "33"},
            {2, "26"},
            {3, "21"},
            {4, "17.6"},
            {5, "17"},
            {6, "13.6"},
            {7, "11"},
            {8, "9"},
            {9, "< 9"}
        };

        /// <summary>
        /// Only 0–2 are defined; a reduced material digit of 3 has no entry.
        /// </summary>
        static public readonly Dictionary<int, string> MatTypeLookup = new Dictionary<int, string>()
        {
            {0, "Virgin material"},
            {1, "100% reprocessable material"},
            {2, "Virgin and reprocessable material"}
        };

        /// <summary>
        /// Keyed by string because the decoder looks up the raw digit text; only 1–3 name a grade.
        /// </summary>
        static public readonly Dictionary<string, string> PEDesLookup = new Dictionary<string, string>()
        {
            {"0", "-"},
            {"1", "PE 63"},
            {"2", "PE 80"},
            {"3", "PE 100"},
            {"4", "-"},
            {"5", "-"},
            {"6", "-"},
            {"7", "-"},
            {"8", "-"},
            {"9", "-"}
        };

        static public readonly Dictionary<int, string> MFRLookup = new Dictionary<int, string>()
        {
            {0, "-"},
            {1, "MFR ≤ 5"},
            {2, "5 < MFR ≤ 7"},
            {3, "7 < MFR ≤ 10"},
            {4, "10 < MFR ≤ 15"},
            {5, "15 < MFR ≤ 20"},
            {6, "20 < MFR ≤ 25"},
            {7, "25 < MFR ≤ 32"},
            {8, "32 < MFR ≤ 40"},
            {9, "MFR > 40"}
        };

        /// <summary>
        /// Type2 is signalled by a component value of 50 or more.
        /// </summary>
        private enum EncodingUsed
        {
            Type1,
            Type2
        }

        /// <summary>
        /// Chosen from a flag digit in bands of three: 0–2 TwoDia, 3–5 MetDia, 6–9 ImpDia.
        /// </summary>
        private enum DiaOffset
        {
            TwoDia,
            MetDia,
            ImpDia
        }

        /// <summary>
        /// Each value is the field's zero-based start offset in the barcode. A field's width comes
        /// from the next member's value, so changing any offset changes the width of the field
        /// before it.
        /// </summary>
        private enum CodeDigit
        {
            Manufacturer = 0,
            Component = 4,
            Diameter = 6,
            ProdBatch = 9,
            ProdSite = 15,
            SDR = 17,
            PECompound = 18,
            MaterialType = 22,
            PEDesignation = 23,
            MFR = 24,
            Checksum = 25
        }
    }
}
