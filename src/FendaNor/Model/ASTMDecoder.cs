/*
 * Turns a 15- or 16-character traceability code into a TraceabilityDetails object by cutting it
 * into seven fixed-width fields at the offsets in CodePartOffset, then translating each field
 * through the static tables below. Manufacturer, material and component type are looked up by
 * their raw characters. Lot code, production date, component size and the trailing field are first
 * turned into integers by Base62.FromBase62ToString and then formatted or split. The size field
 * holds two table indices in one number, and each index is looked up in four parallel tables keyed
 * 1 to 92. ASTMDecode throws at the first field it cannot resolve, and IsASTMCode turns any such
 * exception into false. All tables are shared static state, so changing an entry changes how every
 * later code decodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace FendaNor.Model
{
	/// <summary>
	/// ASTM code decoder.
	/// ASTM F2897 Code. from https://www.astm.org/f2897-11r17.html
	/// </summary>
	public static class ASTMDecoder
	{
		#region types

		/// <summary>
		/// Offset in ASTM code format;
		/// </summary>
		enum CodePartOffset : int
		{
			/// <summary>
			/// Each value is the zero-based start of a field in the code, and a field's width is
			/// the gap to the next member: 2 for manufacturer, 4 for lot code, 3 for production
			/// date, 1 for material, 2 for component type and 3 for size. The decode loop depends
			/// on these members staying in ascending order in the same order as they are added to
			/// its dictionary.
			/// </summary>
			Manufacturer = 0,
			LotCode = 2,
			ProductionDate = 6,
			MaterialType = 9,
			ComponentType = 10,
			ComponentSize = 12,
			/// <summary>
			/// Reserved starts at 15, which is also the length of the shorter accepted code, so in
			/// a 15-character code this field is cut as an empty string.
			/// </summary>
			Reserved = 15
		}

		/// <summary>
		/// Type of the ASTM component.
		/// </summary>
		public enum ComponentType : int
		{
			/// <summary>
			/// Members take implicit values from 0 upward in declaration order, so Pipe is 0 and
			/// RepairClamp is 23; these numbers do not match the string keys of ComponentTypes,
			/// where Pipe is "1".
			/// </summary>
			Pipe,
			Coupling,
			AdapterCoupling,
			EndCaps,
			Elbows,
			ThreeWayTees,
			Reducer,
			TappingTees,
			HighVolumeTappingTees,
			BranchSaddle,
			MechanicalSaddle,
			ServiceTeeValveTee,
			ServiceSaddles,
			TransitionFitting,
			Riser,
			Valve,
			ExcessFlowValve,
			MeterSetAssemblyComponents,
			Regulator,
			Filter,
			Anode,
			PressureControlFitting,
			Union,
			RepairClamp
		}
		#endregion

		#region Item Lists

		/// <summary>
		/// Keyed by the exact two characters at the start of the code, with the default
		/// case-sensitive comparer, so a lowercase key found in a code fails the lookup and the
		/// whole decode throws. The field is readonly only as a reference, and entries added or
		/// removed at run time change decoding for every caller.
		/// </summary>
		public static readonly Dictionary<string, string> ComponentManufacturer = new Dictionary<string, string>() {
		   {"35","Industrial Pipe Fittings"},
		   {"73","Plasson"},
		   {"78","Torre Gas, S.L."},
		   {"AD","A-D Technologies"},
		   {"AG","Agru America Inc."},
		   {"AY","A.Y. McDonald Mfg. Co."},
		   {"CH","CHARTER PLASTICS, INC."},
		   {"CI","Continental Industries"},
		   {"CP","Georg Fischer Central Plastics,LLC"},
		   {"DR","GE Oil & Gas, Dresser Pipeline Solutions"},
		   {"EL","Elster Perfection"},
		   {"EN","Endot Industries, Inc."},
		   {"FR","FRIATEC inc"},
		   {"GB","Gas Breaker, Inc"},
		   {"IN","INNOGE"},
		   {"IU","IPEX USA LLC"},
		   {"JM","J-M Manufacturing Co., Inc. dba JM Eagle"},
		   {"KT","Kerotest Manufacturing Corp."},
		   {"MT","M. T. DEASON COMPANY, INC."},
		   {"NG","Nupi Americas"},
		   {"PE","Performance Pipe"},
		   {"PL","Pipeline Plastics, LLC"},
		   {"PP","DuraLine"},
		   {"PV","POLYVALVE LLC"},
		   {"RP","1592718 Ontario Inc."},
		   {"RW","R.W. Lyall"},
		   {"SB","Smith-Blair, Inc."},
		   {"TD","T.D. Williamson"},
		   {"TP","Teel Pipe LLC"},
		   {"UI","Uponor Infra Limited"},
		   {"UP","United Poly Systems"},
		   {"VP","Versaprofiles Inc"},
		   {"WL","WL Plastics"}
		};

		/// <summary>
		/// Keyed by the single character at offset 9; letters and the digits 0 to 9 both appear as
		/// keys, and any character not listed, lowercase letters included, makes ASTMDecode throw.
		/// </summary>
		public static readonly Dictionary<string, string> MaterialType = new Dictionary<string, string>() {
		   { "A","PE2406"},
		   { "B","PE2708"},
		   { "C","PE3408"},
		   { "D","PE3608"},
		   { "E","PE3708"},
		   { "F","PE3710"},
		   { "G","PE4608" },
		   { "H","PE4710" },
		   { "J","Poly (Vinyl Chloride) – PVC" },
		   { "K","Polyamide 11 – PA11" },
		   { "L","Polyamide 12 – PA12" },

		   { "M","Steel" },
		   { "N","Stainless Steel" },
		   { "O","Cast Iron" },
		   { "P","Copper" },
		   { "Q","Brass" },
		   { "R","Malleable Iron" },
		   { "S","Ductile Iron" },
		   { "T","Reinforced Epoxy Resin" },


		  { "U","Nylon" },
		  { "V","Glass Filled Nylon" },
		  { "X","Other" },

		   { "0", "Steel – GRADE A"},
		   { "1", "Steel – GRADE B"},
		   { "2", "Steel – GRADE C"},
		   { "3", "Steel – GRADE X42"},
		   { "4", "Steel – GRADE X46"},
		   { "5", "Steel – GRADE X52"},
		   { "6", "Steel – GRADE X56"},
		   { "7", "Steel – GRADE X60"},
		   { "8", "Steel – GRADE X65"},
		   { "9", "Steel – GRADE X70"}
		};

		/// <summary>
		/// Single-character keys are matched against the first character of the two-character
		/// component type field; the two-character keys are only reached through the special-case
		/// list in ASTMDecode. All four "R" two-character keys map to the same text, so the subtype
		/// table supplies what tells them apart.
		/// </summary>
		public static readonly Dictionary<string, string> ComponentTypes = new Dictionary<string, string>() {
		   {"1", "Pipe"   },
		   {"2", "Coupling"   },

		   {"3", "Adapter Coupling"   },
		   { "4", "End Caps"  },
		   {"5", "Elbows"   },
		   { "6", "3-way tees"  },
		   {"7", "Reducer"   },
		   { "8", "Tapping Tees"  },
		   { "9", "High Volume Tapping Tees" },
		   {"B", "Branch Saddle"   },
		   { "S", "Mechanical Saddle"  },
		   { "D", "Service tee or Valve tee"  },
		   { "E", "Service Saddles"  },
		   { "T", "Transition Fitting"  },
		   { "R", "Riser"  },
		   { "V", "Valve"  },

		   {"EF", "Excess flow valve"   },
		   { "M", "Meter set assembly and components"  },
		   { "RX", "Regulator"  },
		   {"RP", "Regulator"   },
		   {"RS", "Regulator"   },
		   {"RR", "Regulator"   },
		   { "F", "Filter"  },
		   { "A", "Anode"  },
		   { "P", "Pressure Control Fitting"  },
		   { "U", "Union"  },
		   { "C", "Repair Clamp"  }
		};

		/// <summary>
		/// Keyed by the full two-character component type field, whose first character is the
		/// ComponentTypes key it belongs to, for example "23" under "2". A missing key does not
		/// fail the decode; the component type text is then used without a subtype. The "EF" entry
		/// is never read, because ASTMDecode skips the subtype lookup for that key.
		/// </summary>
		public static readonly Dictionary<string, string> ComponentSubTypes = new Dictionary<string, string>() {
		   { "10", "Other"},
		   { "11", "Straight"},
		   { "12", "Coiled"},
		   { "13", "Casing"},
		   { "1A", "Seamless Line Pipe, API 5L, PSL1, Single Coat"},
		   { "1B", "Seamless Line Pipe, API 5L, PSL1, Dual Coat"},
		   { "1C", "Seamless Line Pipe, API 5L, PSL2, Single Coat"},
		   { "1D", "Seamless Line Pipe, API 5L, PSL2, Dual Coat"},
		   { "1E", "Electric Resistance Weld, API 5L, PSL1, Single Coat"},
		   { "1F", "Electric Resistance Weld, API 5L, PSL1, Dual Coat"},
		   { "1G", "Electric Resistance Weld, API 5L, PSL2, Single Coat"},
		   { "1H", "Electric Resistance Weld, API5L, PSL2, Dual Coat"},
		   { "1J", "Seamless and Welded, ASTM A53/A53M"},
		   { "1K", "Seamless Carbon Steel, ASTM A106/A106M"},

		   { "20", "Other"},
		   { "21", "Socket fusion"},
		   { "22", "Socket fusion with EFV"},
		   { "23", "Electrofusion"},
		   { "24", "Electrofusion with EFV"},
		   { "25", "Mechanical compression or nut follower"},
		   { "26", "Mechanical compression or nut follower with EFV"},
		   { "27", "Mechanical stab"},
		   { "28", "Mechanical stab with EFV"},
		   { "29", "Mechanical interference fit"},
		   { "2A", "Mechanical interference fit with EFV"},
		   { "2B", "Welded"},
		   { "2C", "Threaded"},
		   { "2D", "Flanged"},

		   { "30", "Other"},
		   { "31", "Compression by male pipe thread"},
		   { "32", "Compression by female pipe thread"},
		   { "33", "Compression by butt fusion"},
		   { "34", "Compression by butt welded"},
		   { "35", "Compression by solvent welded"},
		   { "39", "Compression by stab"},
		   { "36", "Stab by male pipe thread"},
		   { "37", "Stab by female pipe thread"},
		   { "38", "Stab by solvent welded"},

		   { "40", "Other"},
		   { "41", "Butt fusion "},
		   { "42", "Socket fusion"},
		   { "43", "Electrofusion"},
		   { "44", "Mechanical compression or nut follower"},
		   { "45", "Mechanical stab"},
		   { "46", "Mechanical interference fit"},
		   { "47", "Welded"},
		   { "48", "Threaded"},
		   { "49", "Fabricated"},

		   { "50", "Other"},
		   { "51", "Butt fusion 90"},
		   { "52", "Socket fusion 90"},
		   { "53", "Electrofusion 90"},
		   { "54", "Mechanical compression or nut follower 90"},
		   { "55", "Mechanical stab 90"},
		   { "56", "Mechanical interference fit 90"},
		   { "57", "Welded 90"},
		   { "58", "Threaded 90"},
		   { "59", "Fabricated 90"},
		   { "5A", "Butt fusion 45"},
		   { "5B", "Socket fusion 45"},
		   { "5C", "Electrofusion 45"},
		   { "5D", "Mechanical compression or nut follower" },
		   { "5E", "Mechanical stab 45"},
		   { "5F", "Mechanical interference fit 45"},
		   { "5G", "Welded 45"},
		   { "5H", "Threaded 45"},
		   { "5J", "Fabricated 45"},

		   { "60", "Other"},
		   { "61", "Butt fusion"},
		   { "62", "Socket fusion"},
		   { "63", "Electrofusion"},
		   { "64", "Mechanical compression or nut follower"},
		   { "65", "Mechanical stab"},
		   { "66", "Mechanical interference fit"},
		   { "67", "Welded"},
		   { "68", "Threaded"},
		   { "69", "Fabricated"},

		   { "70", "Other"},
		   { "71", "Butt fusion"},
		   { "72", "Socket fusion"},
		   { "73", "Electrofusion"},
		   { "74", "Mechanical compression or nut follower"},
		   { "75", "Mechanical stab"},
		   { "76", "Mechanical interference fit"},
		   { "77", "Welded"},
		   { "78", "Threaded"},
		   { "79", "Fabricated"},

		   { "80", "Other"},
		   { "81", "Saddle heat fusion by butt fusion outlet"},
		   { "82", "Saddle heat fusion by butt fusion outlet with EFV"},
		   { "83", "Saddle heat fusion by socket outlet"},
		   { "84", "Saddle heat fusion by socket outlet with EFV"},
		   { "85", "Saddle heat fusion by mechanical compression outlet"},
		   { "86", "Saddle heat fusion by mechanical compression outlet with EFV"},
		   { "87", "Saddle heat fusion by stab outlet"},
		   { "88", "Saddle heat fusion by stab outlet with EFV"},
		   { "89", "Electrofusion by butt fusion outlet"},
		   { "8A", "Electrofusion by butt fusion outlet with EFV"},
		   { "8B", "Electrofusion by socket outlet"},
		   { "8C", "Electrofusion by socket outlet with EFV"},
		   { "8D", "Electrofusion by mechanical compression outlet"},
		   { "8E", "Electrofusion by mechanical compression outlet with EFV"},
		   { "8F", "Electrofusion by stab outlet"},
		   { "8G", "Electrofusion by stab outlet with EFV"},
		   { "8H", "Mechanical by butt fusion outlet"},
		   { "8J", "Mechanical by butt fusion outlet with EFV"},
		   { "8K", "Mechanical by socket outlet"},
		   { "8L", "Mechanical by socket outlet with EFV"},
		   { "8M", "Mechanical by mechanical compression outlet"},
		   { "8N", "Mechanical by mechanical compression outlet with EFV"},
		   { "8P", "Mechanical by stab outlet"},
		   { "8Q", "Mechanical by stab outlet with EFV"},
		   { "8R", "Mechanical by mechanical interference fit" },
		   { "8S", "Mechanical by mechanical interference fit with EFV"},

		   { "90", "Other"},
		   { "91", "Electrofusion by butt fusion"},
		   { "92", "Saddle heat fusion by butt fusion"},
		   { "93", "Mechanical by compression outlet"},
		   { "94", "Electrofusion by socket outlet"},
		   { "95", "Saddle heat fusion by socket outlet"},
		   { "96", "Mechanical by stab outlet"},
		   { "97", "Mechanical by mechanical interference fit"},

		   { "B0", "Other"},
		   { "B1", "Electrofusion"},
		   { "B2", "Saddle heat fusion"},
		   { "B3", "Mechanical"},

		   { "S1", "No outlet"},

		   { "D0", "Other"},
		   { "D1", "Welded by welded"},
		   { "D2", "Welded by butt fusion"},
		   { "D3", "Welded by thread"},
		   { "D4", "Welded by compression or nut follower"},
		   { "D5", "Welded by mechanical interference fit"},
		   { "DD", "Welded by stab"},
		   { "D6", "Thread by welded"},
		   { "D7", "Thread by compression or nut follower"},
		   { "DE", "Thread by mechanical interference fit"},
		   { "DF", "Thread by stab"},
		   { "DG", "Thread by thread"},
		   { "DH", "Thread by butt fusion"},
		   { "D8", "Mechanical saddle by welded"},
		   { "D9", "Mechanical saddle by Butt fusion"},
		   { "DA", "Mechanical saddle by thread"},
		   { "DB", "Mechanical saddle by compression or nut follower"},
		   { "DC", "Mechanical saddle by mechanical interference fit"},
		   { "DJ", "Mechanical saddle by stab"},


		   { "E0", "Other"},
		   { "E1", "Single strap"},
		   { "E2", "Double strap"},

		   { "T0", "Other"},
		   { "T1", "Welded end"},
		   { "T2", "Thread end"},
		   { "T3", "Flanged end"},

		   { "R0", "Other"},
		   { "R1", "Factory Assembled, Anodeless"},
		   { "R2", "Factory Assembled, Anodeless, Flexible"},
		   { "R3", "Factory Assembled, Non-Anodeless"},
		   { "R4", "Field Assembled. Anodeless"},
		   { "R5", "Field Assembled, Anodeless, Flexible"},
		   { "R6", "Field Assembled, Non-Anodeless"},

		   { "V0", "Other"},
		   { "V1", "Ball valve"},
		   { "V2", "Butterfly valve"},
		   { "V3", "Check valve"},
		   { "V4", "Relief valve"},
		   { "V5", "Gate valve"},
		   { "V6", "Needle valve"},
		   { "V7", "Plug valve"},
			  { "EF", "Excess flow valve"  },

		   { "M0", "Other"},
		   { "M1", "Diaphragm meter"},
		   { "M2", "Rotary meter"},
		   { "M3", "Meter set assembly"},
		   { "M4", "Meter bar"},
		   { "M5", "Meter swivel"},
		   { "M6", "Meter nut"},
		   { "M7", "Ultrasonic meter"},
		   { "M8", "Turbine meter"},
		   { "M9", "Remote shut off meter"},

		   { "RX", "Other"},
		   { "RP", "Pilot"},
		   { "RS", "Service"},
		   { "RR", "Relief"},

		   { "F0", "Other"},
		   { "F1", "Pilot"},
		   { "F2", "Service and mains"},
		   { "F3", "Strainer"},

		   { "A0", "Other"},
		   { "A1", "Cast iron"},
		   { "A2", "Graphite"},
		   { "A3", "Magnesium"},
		   { "A4", "Zinc"},

		   { "P0", "Other"},
		   { "P1", "Split repair"},
		   { "P2", "Bottom out"},
		   { "P3", "Top tap"},

		   { "U1", "Non-insulated"},
		   { "UX", "Insulated"},

		   { "C0", "Other"},
		   { "C1", "Repair"},
		};

		/// <summary>
		/// Each entry gives in one text the diameter, the SDR (shown as a dash for the CTS sizes),
		/// the inch wall thickness and the millimetre thickness in parentheses, with the same
		/// values as the four split tables at the same index.
		/// </summary>
		public static readonly Dictionary<int, string> C1C2FactorToStandardDimensions = new Dictionary<int, string>() {
		   { 1 ,"1/4\" CTS — 0.062 (1.58)"},
		   { 2 ,"3/8\" CTS — 0.062 (1.58)"},
		   { 3 ,"1/2\" CTS — 0.062 (1.58)"},
		   { 4 ,"1/2\" CTS — 0.090 (2.27)"},
		   { 5 ,"1/2\" CTS — 0.104 (2.64)"},
		   { 6 ,"3/4\" CTS — 0.062 (1.58)"},
		   { 7 ,"3/4\" CTS — 0.077 (1.95)"},
		   { 8 ,"3/4\" CTS — 0.090 (2.27)"},
		   { 9 ,"1\" CTS — 0.062 (1.58)"},
		   { 10 ,"1\" CTS — 0.090 (2.27)"},
		   { 11 ,"1\" CTS — 0.099 (2.51)"},
		   { 12 ,"1\" CTS — 0.101 (2.56)"},
		   { 13 ,"1\" CTS — 0.121 (3.07)"},
		   { 14 ,"1 1/4\" CTS — 0.062 (1.58)"},
		   { 15 ,"1 1/4\" CTS — 0.090 (2.27)"},
		   { 16 ,"1 1/4\" CTS — 0.121 (3.07)"},
		   { 17 ,"1 3/4\" CTS — 0.062 (1.58)"},
		   { 18 ,"1/2\" IPS 9.3 0.090 (2.29)"},
		   { 19 ,"1/2\" IPS 11 0.076 (1.93)"},
		   { 20 ,"3/4\" IPS 11 0.095 (2.41)"},
		   { 21 ,"3/4\" IPS D 0.090 (2.29)"},
		   { 22 ,"1\" IPS 9.33 0.140 (3.56)"},
		   { 23 ,"1\" IPS 9.9 0.133 (3.38)"},
		   { 24 ,"1\" IPS 11 0.120 (3.05)"},
		   { 25 ,"1\" IPS 13.5 0.097 (2.46)"},
		   { 26 ,"1\" IPS D 0.090 (2.29)"},
		   { 27 ,"1 1/4 \" IPS 9.33 0.178 (4.52)"},
		   { 28 ,"1 1/4 \" IPS 10 0.166 (4.22)"},
		   { 29 ,"1 1/4 \" IPS 11 0.151 (3.84)"},
		   { 30 ,"1 1/4 \" IPS 13.5 0.123 (3.12)"},
		   { 31 ,"1 1/4 \" IPS 17 0.098 (2.49)"},
		   { 32 ,"1 1/4 \" IPS D 0.090 (2.29)"},
		   { 33 ,"1 1/2 \" IPS 11 0.173 (4.39)"},
		   { 34 ,"1 1/2 \" IPS 13.5 0.141 (3.58)"},
		   { 35 ,"1 1/2 \" IPS 17 0.112 (2.85)"},
		   { 36 ,"1 1/2 \" IPS D 0.090 (2.29)"},
		   { 37 ,"2\" IPS 9.33 0.255 (6.48)"},
		   { 38 ,"2\" IPS 11 0.216 (5.59)"},
		   { 39 ,"2\" IPS 13.5 0.176 (4.47)"},
		   { 40 ,"3\" IPS 11 0.318 (8.08)"},
		   { 41 ,"3\" IPS 11.5 0.304 (7.72)"},
		   { 42 ,"3\" IPS 13.5 0.259 (6.58)"},
		   { 43 ,"4\" IPS 9.33 0.482 (12.24)"},
		   { 44 ,"4\" IPS 11 0.409 (10.39)"},
		   { 45 ,"4\" IPS 11.5 0.391 (9.93)"},
		   { 46 ,"4\" IPS 13.5 0.333 (8.46)"},
		   { 47 ,"4\" IPS 15.5 0.290 (7.37)"},
		   { 48 ,"4\" IPS 17 0.265 (6.73)"},
		   { 49 ,"6\" IPS 11 0.602 (15.29)"},
		   { 50 ,"6\" IPS 11.5 0.576 (14.63)"},
		   { 51 ,"6\" IPS 13.5 0.491 (12.47)"},
		   { 52 ,"6\" IPS 17 0.390 (9.91)"},
		   { 53 ,"6\" IPS 21 0.315 (8.00)"},
		   { 54 ,"8\" IPS 11 0.784 (19.91)"},
		   { 55 ,"8\" IPS 11.5 0.750 (19.05)"},
		   { 56 ,"8\" IPS 13.5 0.639 (16.23)"},
		   { 57 ,"8\" IPS 17 0.507 (12.90)"},
		   { 58 ,"8\" IPS 21 0.411 (10.44)"},
		   { 59 ,"10\" IPS 11 0.977 (24.82)"},
		   { 60 ,"10\" IPS 11.5 0.935 (23.75)"},
		   { 61 ,"10\" IPS 13.5 0.796 (20.22)"},
		   { 62 ,"10\" IPS 17 0.632 (16.05)"},
		   { 63 ,"10\" IPS 21 0.512 (13.00)"},
		   { 64 ,"12\" IPS 11 1.159 (29.44)"},
		   { 65 ,"12\" IPS 11.5 1.109 (28.17)"},
		   { 66 ,"12\" IPS 13.5 0.944 (23.98)"},
		   { 67 ,"12\" IPS 17 0.750 (19.05)"},
		   { 68 ,"12\" IPS 21 0.607 (15.42)"},
		   { 69 ,"14\" IPS 11 1.273 (32.33)"},
		   { 70 ,"14\" IPS 13.5 1.037 (26.34)"},
		   { 71 ,"14\" IPS 17 0.824 (20.93)"},
		   { 72 ,"14\" IPS 21 0.667 (16.94)"},
		   { 73 ,"16\" IPS 11 1.455 (36.96)"},
		   { 74 ,"16\" IPS 13.5 1.185 (30.10)"},
		   { 75 ,"16\" IPS 17 0.941 (23.90)"},
		   { 76 ,"16\" IPS 21 0.762 (19.35)"},
		   { 77 ,"18\" IPS 11 1.636 (41.55)"},
		   { 78 ,"18\" IPS 13.5 1.333 (33.86)"},
		   { 79 ,"18\" IPS 17 1.059 (26.90)"},
		   { 80 ,"18\" IPS 21 0.857 (21.77)"},
		   { 81 ,"20\" IPS 11 1.818 (46.18)"},
		   { 82 ,"20\" IPS 13.5 1.481 (37.62)"},
		   { 83 ,"20\" IPS 17 1.176 (29.87)"},
		   { 84 ,"20\" IPS 21 0.952 (24.18)"},
		   { 85 ,"22\" IPS 11 2.000 (50.8)"},
		   { 86 ,"22\" IPS 13.5 1.630 (41.40)"},
		   { 87 ,"22\" IPS 17 1.294 (32.87)"},
		   { 88 ,"22\" IPS 21 1.048 (26.62)"},
		   { 89 ,"24\" IPS 11 2.182 (55.43)"},
		   { 90 ,"24\" IPS 13.5 1.778 (45.16)"},
		   { 91 ,"24\" IPS 17 1.412 (35.86)"},
		   { 92 ,"24\" IPS 21 1.143 (29.03)"}
		};
		/// <summary>
		/// Indices 1 to 17 are CTS sizes and 18 to 92 are IPS sizes. This table, C1C2FactorToSDR
		/// and the two wall thickness tables must keep the same key set, because the size decode
		/// throws if any one of the four lacks an index.
		/// </summary>
		public static readonly Dictionary<int, string> C1C2FactorToDiameter = new Dictionary<int, string>() {
		   { 1 ,"1/4\" CTS"},
		   { 2 ,"3/8\" CTS"},
		   { 3 ,"1/2\" CTS"},
		   { 4 ,"1/2\" CTS"},
		   { 5 ,"1/2\" CTS"},
		   { 6 ,"3/4\" CTS"},
		   { 7 ,"3/4\" CTS"},
		   { 8 ,"3/4\" CTS"},
		   { 9 ,"1\" CTS"},
		   { 10 ,"1\" CTS"},
		   { 11 ,"1\" CTS"},
		   { 12 ,"1\" CTS"},
		   { 13 ,"1\" CTS"},
		   { 14 ,"1 1/4\" CTS"},
		   { 15 ,"1 1/4\" CTS"},
		   { 16 ,"1 1/4\" CTS"},
		   { 17 ,"1 3/4\" CTS"},
		   { 18 ,"1/2\" IPS"},
		   { 19 ,"1/2\" IPS"},
		   { 20 ,"3/4\" IPS"},
		   { 21 ,"3/4\" IPS"},
		   { 22 ,"1\" IPS"},
		   { 23 ,"1\" IPS"},
		   { 24 ,"1\" IPS"},
		   { 25 ,"1\" IPS"},
		   { 26 ,"1\" IPS"},
		   { 27 ,"1 1/4\" IPS"},
		   { 28 ,"1 1/4\" IPS"},
		   { 29 ,"1 1/4\" IPS"},
		   { 30 ,"1 1/4\" IPS"},
		   { 31 ,"1 1/4\" IPS"},
		   { 32 ,"1 1/4\" IPS"},
		   { 33 ,"1 1/2\" IPS"},
		   { 34 ,"1 1/2\" IPS"},
		   { 35 ,"1 1/2\" IPS"},
		   { 36 ,"1 1/2\" IPS"},
		   { 37 ,"2\" IPS"},
		   { 38 ,"2\" IPS"},
		   { 39 ,"2\" IPS"},
		   { 40 ,"3\" IPS"},
		   { 41 ,"3\" IPS"},
		   { 42 ,"3\" IPS"},
		   { 43 ,"4\" IPS"},
		   { 44 ,"4\" IPS"},
		   { 45 ,"4\" IPS"},
		   { 46 ,"4\" IPS"},
		   { 47 ,"4\" IPS"},
		   { 48 ,"4\" IPS"},
		   { 49 ,"6\" IPS"},
		   { 50 ,"6\" IPS"},
		   { 51 ,"6\" IPS"},
		   { 52 ,"6\" IPS"},
		   { 53 ,"6\" IPS"},
		   { 54 ,"8\" IPS"},
		   { 55 ,"8\" IPS"},
		   { 56 ,"8\" IPS"},
		   { 57 ,"8\" IPS"},
		   { 58 ,"8\" IPS"},
		   { 59 ,"10\" IPS"},
		   { 60 ,"10\" IPS"},
		   { 61 ,"10\" IPS"},
		   { 62 ,"10\" IPS"},
		   { 63 ,"10\" IPS"},
		   { 64 ,"12\" IPS"},
		   { 65 ,"12\" IPS"},
		   { 66 ,"12\" IPS"},
		   { 67 ,"12\" IPS"},
		   { 68 ,"12\" IPS"},
		   { 69 ,"14\" IPS"},
		   { 70 ,"14\" IPS"},
		   { 71 ,"14\" IPS"},
		   { 72 ,"14\" IPS"},
		   { 73 ,"16\" IPS"},
		   { 74 ,"16\" IPS"},
		   { 75 ,"16\" IPS"},
		   { 76 ,"16\" IPS"},
		   { 77 ,"18\" IPS"},
		   { 78 ,"18\" IPS"},
		   { 79 ,"18\" IPS"},
		   { 80 ,"18\" IPS"},
		   { 81 ,"20\" IPS"},
		   { 82 ,"20\" IPS"},
		   { 83 ,"20\" IPS"},
		   { 84 ,"20\" IPS"},
		   { 85 ,"22\" IPS"},
		   { 86 ,"22\" IPS"},
		   { 87 ,"22\" IPS"},
		   { 88 ,"22\" IPS"},
		   { 89 ,"24\" IPS"},
		   { 90 ,"24\" IPS"},
		   { 91 ,"24\" IPS"},
		   { 92 ,"24\" IPS"}

		};
		/// <summary>
		/// The SDR text is appended after ", SDR " as it stands, so CTS indices give "SDR —" and
		/// some IPS indices give the letter "D" rather than a number.
		/// </summary>
		public static readonly Dictionary<int, string> C1C2FactorToSDR = new Dictionary<int, string>() {
		   { 1 ,"—"},
		   { 2 ,"—"},
		   { 3 ,"—"},
		   { 4 ,"—"},
		   { 5 ,"—"},
		   { 6 ,"—"},
		   { 7 ,"—"},
		   { 8 ,"—"},
		   { 9 ,"—"},
		   { 10 ,"—"},
		   { 11 ,"—"},
		   { 12 ,"—"},
		   { 13 ,"—"},
		   { 14 ,"—"},
		   { 15 ,"—"},
		   { 16 ,"—"},
		   { 17 ,"—"},
		   { 18 ,"9.3"},
		   { 19 ,"11"},
		   { 20 ,"11"},
		   { 21 ,"D"},
		   { 22 ,"9.33"},
		   { 23 ,"9.9"},
		   { 24 ,"11"},
		   { 25 ,"13.5"},
		   { 26 ,"D"},
		   { 27 ,"9.33"},
		   { 28 ,"10"},
		   { 29 ,"11"},
		   { 30 ,"13.5"},
		   { 31 ,"17"},
		   { 32 ,"D"},
		   { 33 ,"11"},
		   { 34 ,"13.5"},
		   { 35 ,"17"},
		   { 36 ,"D"},
		   { 37 ,"9.33"},
		   { 38 ,"11"},
		   { 39 ,"13.5"},
		   { 40 ,"11"},
		   { 41 ,"11.5"},
		   { 42 ,"13.5"},
		   { 43 ,"9.33"},
		   { 44 ,"11"},
		   { 45 ,"11.5"},
		   { 46 ,"13.5"},
		   { 47 ,"15.5"},
		   { 48 ,"17"},
		   { 49 ,"11"},
		   { 50 ,"11.5"},
		   { 51 ,"13.5"},
		   { 52 ,"17"},
		   { 53 ,"21"},
		   { 54 ,"11"},
		   { 55 ,"11.5"},
		   { 56 ,"13.5"},
		   { 57 ,"17"},
		   { 58 ,"21"},
		   { 59 ,"11"},
		   { 60 ,"11.5"},
		   { 61 ,"13.5"},
		   { 62 ,"17"},
		   { 63 ,"21"},
		   { 64 ,"11"},
		   { 65 ,"11.5"},
		   { 66 ,"13.5"},
		   { 67 ,"17"},
		   { 68 ,"21"},
		   { 69 ,"11"},
		   { 70 ,"13.5"},
		   { 71 ,"17"},
		   { 72 ,"21"},
		   { 73 ,"11"},
		   { 74 ,"13.5"},
		   { 75 ,"17"},
		   { 76 ,"21"},
		   { 77 ,"11"},
		   { 78 ,"13.5"},
		   { 79 ,"17"},
		   { 80 ,"21"},
		   { 81 ,"11"},
		   { 82 ,"13.5"},
		   { 83 ,"17"},
		   { 84 ,"21"},
		   { 85 ,"11"},
		   { 86 ,"13.5"},
		   { 87 ,"17"},
		   { 88 ,"21"},
		   { 89 ,"11"},
		   { 90 ,"13.5"},
		   { 91 ,"17"},
		   { 92 ,"21"}

		};

		/// <summary>
		/// Values are text rather than numbers so that trailing zeros such as "0.090" keep their
		/// printed form when appended to the size description.
		/// </summary>
		public static readonly Dictionary<int, string> C1C2FactorToWallThicknessInch = new Dictionary<int, string>() {
		   { 1 ,"0.062"},
		   { 2 ,"0.062"},
		   { 3 ,"0.062"},
		   { 4 ,"0.090"},
		   { 5 ,"0.104"},
		   { 6 ,"0.062"},
		   { 7 ,"0.077"},
		   { 8 ,"0.090"},
		   { 9 ,"0.062"},
		   { 10 ,"0.090"},
		   { 11 ,"0.099"},
		   { 12 ,"0.101"},
		   { 13 ,"0.121"},
		   { 14 ,"0.062"},
		   { 15 ,"0.090"},
		   { 16 ,"0.121"},
		   { 17 ,"0.062"},
		   { 18 ,"0.090"},
		   { 19 ,"0.076"},
		   { 20 ,"0.095"},
		   { 21 ,"0.090"},
		   { 22 ,"0.140"},
		   { 23 ,"0.133"},
		   { 24 ,"0.120"},
		   { 25 ,"0.097"},
		   { 26 ,"0.090"},
		   { 27 ,"0.178"},
		   { 28 ,"0.166"},
		   { 29 ,"0.151"},
		   { 30 ,"0.123"},
		   { 31 ,"0.098"},
		   { 32 ,"0.090"},
		   { 33 ,"0.173"},
		   { 34 ,"0.141"},
		   { 35 ,"0.112"},
		   { 36 ,"0.090"},
		   { 37 ,"0.255"},
		   { 38 ,"0.216"},
		   { 39 ,"0.176"},
		   { 40 ,"0.318"},
		   { 41 ,"0.304"},
		   { 42 ,"0.259"},
		   { 43 ,"0.482"},
		   { 44 ,"0.409"},
		   { 45 ,"0.391"},
		   { 46 ,"0.333"},
		   { 47 ,"0.290"},
		   { 48 ,"0.265"},
		   { 49 ,"0.602"},
		   { 50 ,"0.576"},
		   { 51 ,"0.491"},
		   { 52 ,"0.390"},
		   { 53 ,"0.315"},
		   { 54 ,"0.784"},
		   { 55 ,"0.750"},
		   { 56 ,"0.639"},
		   { 57 ,"0.507"},
		   { 58 ,"0.411"},
		   { 59 ,"0.977"},
		   { 60 ,"0.935"},
		   { 61 ,"0.796"},
		   { 62 ,"0.632"},
		   { 63 ,"0.512"},
		   { 64 ,"1.159"},
		   { 65 ,"1.109"},
		   { 66 ,"0.944"},
		   { 67 ,"0.750"},
		   { 68 ,"0.607"},
		   { 69 ,"1.273"},
		   { 70 ,"1.037"},
		   { 71 ,"0.824"},
		   { 72 ,"0.667"},
		   { 73 ,"1.455"},
		   { 74 ,"1.185"},
		   { 75 ,"0.941"},
		   { 76 ,"0.762"},
		   { 77 ,"1.636"},
		   { 78 ,"1.333"},
		   { 79 ,"1.059"},
		   { 80 ,"0.857"},
		   { 81 ,"1.818"},
		   { 82 ,"1.481"},
		   { 83 ,"1.176"},
		   { 84 ,"0.952"},
		   { 85 ,"2.000"},
		   { 86 ,"1.630"},
		   { 87 ,"1.294"},
		   { 88 ,"1.048"},
		   { 89 ,"2.182"},
		   { 90 ,"1.778"},
		   { 91 ,"1.412"},
		   { 92 ,"1.143"}
		};
		/// <summary>
		/// Each value already carries its parentheses, and the decoder appends it followed by " mm
		/// ", so index 20 produces "(2.41) mm ".
		/// </summary>
		public static readonly Dictionary<int, string> C1C2FactorToWallThicknessMM = new Dictionary<int, string>() {
		   { 1 ,"(1.58)"},
		   { 2 ,"(1.58)"},
		   { 3 ,"(1.58)"},
		   { 4 ,"(2.27)"},
		   { 5 ,"(2.64)"},
		   { 6 ,"(1.58)"},
		   { 7 ,"(1.95)"},
		   { 8 ,"(2.27)"},
		   { 9 ,"(1.58)"},
		   { 10 ,"(2.27)"},
		   { 11 ,"(2.51)"},
		   { 12 ,"(2.56)"},
		   { 13 ,"(3.07)"},
		   { 14 ,"(1.58)"},
		   { 15 ,"(2.27)"},
		   { 16 ,"(3.07)"},
		   { 17 ,"(1.58)"},
		   { 18 ,"(2.29)"},
		   { 19 ,"(1.93)"},
		   { 20 ,"(2.41)"},
		   { 21 ,"(2.29)"},
		   { 22 ,"(3.56)"},
		   { 23 ,"(3.38)"},
		   { 24 ,"(3.05)"},
		   { 25 ,"(2.46)"},
		   { 26 ,"(2.29)"},
		   { 27 ,"(4.52)"},
		   { 28 ,"(4.22)"},
		   { 29 ,"(3.84)"},
		   { 30 ,"(3.12)"},
		   { 31 ,"(2.49)"},
		   { 32 ,"(2.29)"},
		   { 33 ,"(4.39)"},
		   { 34 ,"(3.58)"},
		   { 35 ,"(2.85)"},
		   { 36 ,"(2.29)"},
		   { 37 ,"(6.48)"},
		   { 38 ,"(5.59)"},
		   { 39 ,"(4.47)"},
		   { 40 ,"(8.08)"},
		   { 41 ,"(7.72)"},
		   { 42 ,"(6.58)"},
		   { 43 ,"(12.24)"},
		   { 44 ,"(10.39)"},
		   { 45 ,"(9.93)"},
		   { 46 ,"(8.46)"},
		   { 47 ,"(7.37)"},
		   { 48 ,"(6.73)"},
		   { 49 ,"(15.29)"},
		   { 50 ,"(14.63)"},
		   { 51 ,"(12.47)"},
		   { 52 ,"(9.91)"},
		   { 53 ,"(8.00)"},
		   { 54 ,"(19.91)"},
		   { 55 ,"(19.05)"},
		   { 56 ,"(16.23)"},
		   { 57 ,"(12.90)"},
		   { 58 ,"(10.44)"},
		   { 59 ,"(24.82)"},
		   { 60 ,"(23.75)"},
		   { 61 ,"(20.22)"},
		   { 62 ,"(16.05)"},
		   { 63 ,"(13.00)"},
		   { 64 ,"(29.44)"},
		   { 65 ,"(28.17)"},
		   { 66 ,"(23.98)"},
		   { 67 ,"(19.05)"},
		   { 68 ,"(15.42)"},
		   { 69 ,"(32.33)"},
		   { 70 ,"(26.34)"},
		   { 71 ,"(20.93)"},
		   { 72 ,"(16.94)"},
		   { 73 ,"(36.96)"},
		   { 74 ,"(30.10)"},
		   { 75 ,"(23.90)"},
		   { 76 ,"(19.35)"},
		   { 77 ,"(41.55)"},
		   { 78 ,"(33.86)"},
		   { 79 ,"(26.90)"},
		   { 80 ,"(21.77)"},
		   { 81 ,"(46.18)"},
		   { 82 ,"(37.62)"},
		   { 83 ,"(29.87)"},
		   { 84 ,"(24.18)"},
		   { 85 ,"(50.8)"},
		   { 86 ,"(41.40)"},
		   { 87 ,"(32.87)"},
		   { 88 ,"(26.62)"},
		   { 89 ,"(55.43)"},
		   { 90 ,"(45.16)"},
		   { 91 ,"(35.86)"},
		   { 92 ,"(29.03)"}
		};
		#endregion

		/// <summary>
		/// Lookup and decode a ASTM F2897 code, which follows a traceability standard to ensure that pipe, fittings, and components can be identified by a manufacturer and that information related to the component can be obtained.
		/// </summary>
		/// <param name="code">ASTM F2897 barcode code</param>
		/// <returns></returns>
		public static TraceabilityDetails ASTMDecode(string code)
		{
			// The decode runs in three stages: reject input whose length cannot be a code, slice
			// the string into one text per field, and then resolve each field into the matching
			// TraceabilityDetails property. Any unresolvable field throws, so a returned object
			// always has every property set. Null, empty and all-whitespace input stops at this
			// first check.
			if (string.IsNullOrWhiteSpace(code))
			{
				throw new ArgumentNullException("Invalid traceability code");
			}

			// The bytes are used only for the length checks; with ASCII text one byte stands for
			// one character, so the count equals the character positions that the later Substring
			// calls use.
			var codeBytes = Encoding.ASCII.GetBytes(code);

			if (codeBytes == null)
			{
				throw new ArgumentException("Invalid traceability caracters");
			}

			if (!codeBytes.Any())
			{
				throw new ArgumentException("The traceability code is empty");
			}

			//15 or 16 bytes to be valid. Note: the last field seems be optional
			if (codeBytes.Count() != 16 && codeBytes.Count() != 15)
			{
				// The six fixed fields span exactly 15 characters, so 15 is the shortest code that
				// can be sliced; a 16th character is read as the Reserved field.
				throw new ArgumentException("Invalid traceability code size. Expected 16 characters");
			}


			//init the dictionary with empty data
			var dictTraceabilityInfo = new Dictionary<CodePartOffset, string>() {
					{ CodePartOffset.Manufacturer, "" },
					{ CodePartOffset.LotCode, "" },
					{ CodePartOffset.ProductionDate, "" },
					{ CodePartOffset.MaterialType, "" },
					{ CodePartOffset.ComponentType, "" },
					{ CodePartOffset.ComponentSize, "" },
					{ CodePartOffset.Reserved, "" }
				};

			//read the traceability data
			var dictKeys = dictTraceabilityInfo.Keys.ToList();
			// Each field's width is the next key's offset minus its own, for example LotCode gets
			// 6 - 2 = 4 characters. This relies on the key list coming out in the order the
			// entries were added, which is ascending offset order.
			for (int i = 0; i < dictKeys.Count; i++)
			{
				var key = dictKeys[i];
				// The enum value doubles as the start index into the code string, which ties the
				// slicing to the numbers declared in CodePartOffset.
				var currentOffset = (int)dictKeys[i];

				//read the next item to get the number of bytes
				if (i + 1 < dictKeys.Count)
				{
					//calculate the number of bytes
					var nextOffset = (int)dictKeys[i + 1];

					var numOfBytes = nextOffset - currentOffset;

					// No slice can run past the end, because every field before Reserved ends at
					// or before position 15 and the length check has already ensured at least 15
					// characters.
					dictTraceabilityInfo[key] = code.Substring(currentOffset, numOfBytes);
				}
				else
				{
					// The last key takes whatever remains: one character for a 16-character code
					// and an empty string for a 15-character one.
					dictTraceabilityInfo[key] = code.Substring(currentOffset);
					break;
				}
			}

			//decode the traceability data
			TraceabilityDetails traceabilityDetails = new TraceabilityDetails();
			// The raw input is stored unchanged, so callers can show it next to the decoded
			// values.
			traceabilityDetails.Barcode = code;
			// The loop walks a copied key list, so writes into dictTraceabilityInfo inside the
			// switch, as in the Reserved case, do not touch the sequence being enumerated.
			foreach (var part in dictTraceabilityInfo.Keys.ToList())
			{
				switch (part)
				{
					case CodePartOffset.Manufacturer:
						string manufacturer = "?";
						// The lookup uses the two-character slice as it stands, so it must match a
						// table key exactly, case included.
						if (!ComponentManufacturer.TryGetValue(dictTraceabilityInfo[part], out manufacturer))
						{
							throw new Exception(String.Format("Invalid or not registered Manufacturer. '{0}'", dictTraceabilityInfo[part]));
						}
						traceabilityDetails.ASTMManufacturer = manufacturer;
						break;

					case CodePartOffset.LotCode:
						// The lot code is stored as a decimal number padded to at least seven
						// digits, for example 4521 becomes "0004521"; larger values keep all their
						// digits.
						int lotNumber = Base62.FromBase62ToString(dictTraceabilityInfo[part]);
						traceabilityDetails.ASTMManufacturerLotCode = String.Format("{0:0000000}", lotNumber);
						break;

					case CodePartOffset.ProductionDate:
						int dateNumber = Base62.FromBase62ToString(dictTraceabilityInfo[part]);
						// The number is padded to five digits and read as three day digits
						// followed by two year digits. For example 12321 gives "12321", day "123"
						// and year "21".
						var dateString = String.Format("{0:00000}", dateNumber);
						var day = dateString.Substring(0, 3);
						var year = dateString.Substring(3, 2);
						int yearInt;
						if (!int.TryParse(year, out yearInt))
						{
							throw new Exception(String.Format("Invalid Year '{0}' number in the Production Date", year));
						}
						// Two-digit years are always placed in 2000 to 2099, so "21" becomes 2021.
						yearInt = 2000 + yearInt;
						int dayInt;
						if (!int.TryParse(day, out dayInt))
						{
							throw new Exception(String.Format("Invalid Days '{0}' number in the Production Date", day));
						}

						// The day number counts from 1 at January 1, hence the minus one: day 123
						// of 2021 is January 1 plus 122 days, which is May 3, 2021.
						DateTime dateTime = new DateTime(yearInt, 1, 1);
						dateTime = dateTime.AddDays(dayInt - 1);
						traceabilityDetails.ASTMProductionDate = dateTime;
						break;

					case CodePartOffset.MaterialType:
						string mttype = "?";
						if (!MaterialType.TryGetValue(dictTraceabilityInfo[part], out mttype))
						{
							throw new Exception(String.Format("Invalid or not registered Material Type. '{0}'", dictTraceabilityInfo[part]));
						}
						traceabilityDetails.ASTMComponentMaterial = mttype;
						break;

					case CodePartOffset.ComponentType:
						string componentTypeString = "?";

						// These two-character codes share their first letter with other entries,
						// for example "RP" with Riser "R" and "EF" with Service Saddles "E", so
						// they must be matched whole before the first-character rule below.
						string[] regulatorTypeSpecialCases = { "EF", "RX", "RP", "RS", "RR" };
						string selectedKey = "";
						if (regulatorTypeSpecialCases.Any(a => a == dictTraceabilityInfo[part]))
						{
							selectedKey = dictTraceabilityInfo[part];
						}
						else
						{
							// Only single-character keys can equal a one-character string, so "23"
							// selects "2". If no key matches, selectedKey is null and TryGetValue
							// then throws ArgumentNullException, so the decode fails either way.
							selectedKey = ComponentTypes.Keys.Where(w => w == dictTraceabilityInfo[part].Substring(0, 1)).FirstOrDefault();
						}
						if (ComponentTypes.TryGetValue(selectedKey, out componentTypeString))
						{
							// An "EF" code keeps the bare type text, and no subtype is appended.
							if (selectedKey != "EF")
							{
								// The regulator codes use the selected key itself as the subtype
								// key, giving for example "Regulator -> Pilot" for "RP".
								if (selectedKey == "RX" || selectedKey == "RP" || selectedKey == "RS" || selectedKey == "RR")
								{
									string subTypeString = "";
									if (ComponentSubTypes.TryGetValue(selectedKey, out subTypeString))
									{
										componentTypeString = String.Format("{0} -> {1}", componentTypeString, subTypeString);
									}
								}
								else
								{
									string subTypeString = "";
									// All other types look up the full two-character field, so
									// "23" becomes "Coupling -> Electrofusion" and "R1" becomes
									// "Riser -> Factory Assembled, Anodeless". A field with no
									// subtype entry keeps just the type text.
									if (ComponentSubTypes.TryGetValue(dictTraceabilityInfo[part], out subTypeString))
									{
										componentTypeString = String.Format("{0} -> {1}", componentTypeString, subTypeString);
									}
								}

							}
						}
						else
						{
							throw new Exception(String.Format("Invalid or not registered Component Type. '{0}'", selectedKey));
						}
						traceabilityDetails.ASTMComponentType = componentTypeString;
						break;

					case CodePartOffset.ComponentSize:
						// The three size characters hold two table indices in one integer. After
						// the decrement below, the quotient and remainder of division by 378 are
						// the first and second index, so a decoded value equals 378 × first +
						// second + 1.
						int codebase62Component = Base62.FromBase62ToString(dictTraceabilityInfo[part]);
						//minus 1 to prevent off-by-1 error at edge
						codebase62Component -= 1;
						int quotient = codebase62Component / 378;
						// Worked example: a decoded value of 7600 becomes 7599, which gives
						// quotient 20 and remainder 39. Index 20 is 3/4" IPS, SDR 11, and index 39
						// is 2" IPS, SDR 13.5.
						int reminder = codebase62Component % 378;

						// Both indices must be between 1 and 92 to be found in the tables, so a
						// quotient or remainder of 0 makes the decode throw.
						var numbers = new[] { quotient, reminder };

						StringBuilder sizeStr = new StringBuilder();
						for (int i = 0; i < numbers.Length; i++)
						{
							var number = numbers[i];

							// The builder is reused for both indices, so it is cleared at the
							// start of each pass to keep the first size out of the second.
							sizeStr.Clear();
							string stringVal = "";
							// The four lookups run in a fixed order, and each one adds one piece
							// of the text. Index 20 yields '3/4" IPS, SDR 11, Wall Thickness
							// 0.095" (2.41) mm ', trailing space included.
							if (C1C2FactorToDiameter.TryGetValue(number, out stringVal))
							{
								sizeStr.AppendFormat("{0}", stringVal);
							}
							else
							{
								throw new Exception(String.Format("Invalid or not registered Diameter value. '{0}'", number));
							}

							// stringVal is reused as the out target for each lookup, and it is
							// overwritten before each append, so no value carries over between
							// pieces.
							if (C1C2FactorToSDR.TryGetValue(number, out stringVal))
							{
								sizeStr.AppendFormat(", SDR {0}", stringVal);
							}
							else
							{
								throw new Exception(String.Format("Invalid or not registered SDR value. '{0}'", number));
							}

							if (C1C2FactorToWallThicknessInch.TryGetValue(number, out stringVal))
							{
								sizeStr.AppendFormat(", Wall Thickness {0}\" ", stringVal);
							}
							else
							{
								throw new Exception(String.Format("Invalid or not registered Wall Thickness (inch) value. '{0}'", number));
							}

							if (C1C2FactorToWallThicknessMM.TryGetValue(number, out stringVal))
							{
								sizeStr.AppendFormat("{0} mm ", stringVal);
							}
							else
							{
								throw new Exception(String.Format("Invalid or not registered Wall Thickness (mm) value. '{0}'", number));
							}

							// The first pass, the quotient, fills ASTMComponentSize1 and the
							// second pass, the remainder, fills ASTMComponentSize2.
							if (i == 0)
							{
								traceabilityDetails.ASTMComponentSize1 = sizeStr.ToString();
							}
							else if (i == 1)
							{
								traceabilityDetails.ASTMComponentSize2 = sizeStr.ToString();
							}
						}
						break;

					case CodePartOffset.Reserved:
						//if is 16 characters, it's old standard and Reserved data is encoded in Base62
						//if is 15 character, it's the new standard and Reserved data is not used
						if (codeBytes.Count() == 16)
						{
							// In a 16-character code the single trailing character is decoded to
							// an integer and stored as decimal text. The dictionary entry is
							// overwritten too, but nothing reads it afterwards.
							int reservedValue = Base62.FromBase62ToString(dictTraceabilityInfo[part]);
							dictTraceabilityInfo[part] = String.Format("{0}", reservedValue);
							traceabilityDetails.Reserverd = dictTraceabilityInfo[part];
						}
						else if (codeBytes.Count() == 15)
						{
							// A 15-character code has an empty Reserved slice, so nothing is
							// decoded and the property is set to "0".
							dictTraceabilityInfo[part] = "0";
							traceabilityDetails.Reserverd = dictTraceabilityInfo[part];
						}
						else
						{
							throw new Exception("Invalid ASTM code at index 15");
						}
						break;

					default:
						// This case would only be hit by an offset added to the dictionary without
						// its own case, and then every decode fails.
						throw new NotSupportedException(String.Format("Not supported ASTM code part at offset: {0}", (int)part));

				}
			}



			// The object is only returned after every one of the seven fields has been resolved;
			// any earlier failure leaves the method by an exception instead.
			return traceabilityDetails;

		}


		/// <summary>
		/// Try to decode an ASTM code
		/// </summary>
		/// <param name="code">barcode code</param>
		/// <returns>true if code is ASTM F2897, false otherwise</returns>
		public static bool IsASTMCode(string code)
		{
			// Checks a code by running the full decode, so it accepts exactly the codes ASTMDecode
			// accepts: correct length, a registered manufacturer, material and type, and size
			// indices present in all four tables.
			try
			{
				// The decoded details are discarded, so a caller that also needs them has to call
				// ASTMDecode again, which decodes the code a second time.
				var result = ASTMDecode(code);
			}
			catch
			{
				// Every exception type is caught, including the ArgumentException from the length
				// check and the ArgumentNullException from a null selectedKey, so any decode
				// failure shows up only as false.
				return false;
			}

			return true;
		}
	}
}
