/*
 * Holds UTF-8 text entries packed end to end in one byte array and hands each out through its own
 * static accessor. The static constructor allocates the cache and transforms EncodedBytes in
 * place, XOR-ing each byte with its index and 170, before any accessor can run. Each accessor
 * checks its cache slot and, on a miss, calls CacheString with a fixed offset and byte count,
 * which decodes that slice and stores it so later calls return the stored string. Slices run back
 * to back: each offset equals the previous offset plus its count.
 */
using System.Runtime.InteropServices;
using System.Text;
namespace Resources{
/// <summary>
/// LayoutKind.Auto and CharSet.Auto govern instance layout and marshaling only; the class declares
/// only static members, so they do not affect the lookups.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
internal class StringTable{
/// <summary>
/// After the static constructor finishes, this array holds the transformed bytes that CacheString
/// slices, not the initializer's values. Writing to it later changes only entries whose slots are
/// still null, because a cached string is never re-read from the array.
/// </summary>
internal static byte[] EncodedBytes;
/// <summary>
/// One slot per GetTextNN method, indexed by the number in its name (the accessors after GetText67
/// take 68 on, M shares slot 11). A null slot means that entry
/// has not been read yet.
/// </summary>
internal static string[] CachedStrings;
/// <summary>
/// Decodes count bytes from offset as UTF-8, stores the string in slot index and returns it. It
/// never checks whether the slot is filled; callers do that with ??, so whatever slice first fills
/// a slot is what later calls through that slot return, and accessors sharing a slot must pass the
/// same offset and count. Encoding.GetString throws ArgumentOutOfRangeException when offset plus
/// count passes the array end, and turns a sequence cut mid-character into U+FFFD, so offsets must
/// stay on character boundaries.
/// </summary>
private static string CacheString(int index, int offset, int count){
// The count is in bytes, so an entry holding multi-byte characters yields a string with fewer
// characters than its count.
string text = Encoding.UTF8.GetString(StringTable.EncodedBytes, offset, count);
// Two threads that both find the slot null each decode the slice and store it; the second store
// replaces the first with equal text, so callers get the same value either way.
StringTable.CachedStrings[index] = text;
return text;
}
/// <summary>
/// Reads the single byte at offset 0; the next slice starts at 1.
/// </summary>
public static string GetText00(){
return StringTable.CachedStrings[0] ?? StringTable.CacheString(0, 0, 1);
}
/// <summary>
/// Bytes 1 to 37, ending at 38 where GetText02 begins (1 + 37 = 38).
/// </summary>
public static string GetText01(){
return StringTable.CachedStrings[1] ?? StringTable.CacheString(1, 1, 37);
}
/// <summary>
/// 38 + 23 = 61, the offset of GetText03.
/// </summary>
public static string GetText02(){
return StringTable.CachedStrings[2] ?? StringTable.CacheString(2, 38, 23);
}
/// <summary>
/// 18 bytes, 61 to 78; GetText04 picks up at 79.
/// </summary>
public static string GetText03(){
return StringTable.CachedStrings[3] ?? StringTable.CacheString(3, 61, 18);
}
/// <summary>
/// 79 + 13 = 92, where GetText05 starts.
/// </summary>
public static string GetText04(){
return StringTable.CachedStrings[4] ?? StringTable.CacheString(4, 79, 13);
}
/// <summary>
/// GetText05 and GetText06 are back-to-back 9-byte slices, 92 to 100 and 101 to 109.
/// </summary>
public static string GetText05(){
return StringTable.CachedStrings[5] ?? StringTable.CacheString(5, 92, 9);
}
public static string GetText06(){
return StringTable.CachedStrings[6] ?? StringTable.CacheString(6, 101, 9);
}
public static string GetText07(){
return StringTable.CachedStrings[7] ?? StringTable.CacheString(7, 110, 19);
}
/// <summary>
/// Three bytes, 129 to 131.
/// </summary>
public static string GetText08(){
return StringTable.CachedStrings[8] ?? StringTable.CacheString(8, 129, 3);
}
public static string GetText09(){
return StringTable.CachedStrings[9] ?? StringTable.CacheString(9, 132, 9);
}
/// <summary>
/// One byte at 141, ending at 142, the offset GetText11 and GetText12 both start from.
/// </summary>
public static string GetText10(){
return StringTable.CachedStrings[10] ?? StringTable.CacheString(10, 141, 1);
}
/// <summary>
/// A count of 0 reads no bytes, which is why GetText12 starts at this same offset.
/// </summary>
public static string GetText11(){
return StringTable.CachedStrings[11] ?? StringTable.CacheString(11, 142, 0);
}
/// <summary>
/// Shares its start with the zero-count slice before it; its two bytes end at 144.
/// </summary>
public static string GetText12(){
return StringTable.CachedStrings[12] ?? StringTable.CacheString(12, 142, 2);
}
/// <summary>
/// GetText13 and GetText14 are equal 14-byte slices, 144 to 157 and 158 to 171.
/// </summary>
public static string GetText13(){
return StringTable.CachedStrings[13] ?? StringTable.CacheString(13, 144, 14);
}
public static string GetText14(){
return StringTable.CachedStrings[14] ?? StringTable.CacheString(14, 158, 14);
}
/// <summary>
/// GetText15 and GetText16 are both 29 bytes: 172 + 29 = 201 and 201 + 29 = 230.
/// </summary>
public static string GetText15(){
return StringTable.CachedStrings[15] ?? StringTable.CacheString(15, 172, 29);
}
public static string GetText16(){
return StringTable.CachedStrings[16] ?? StringTable.CacheString(16, 201, 29);
}
/// <summary>
/// 30 bytes ending at 260, where the 2-byte GetText18 starts.
/// </summary>
public static string GetText17(){
return StringTable.CachedStrings[17] ?? StringTable.CacheString(17, 230, 30);
}
public static string GetText18(){
return StringTable.CachedStrings[18] ?? StringTable.CacheString(18, 260, 2);
}
public static string GetText19(){
return StringTable.CachedStrings[19] ?? StringTable.CacheString(19, 262, 30);
}
public static string GetText20(){
return StringTable.CachedStrings[20] ?? StringTable.CacheString(20, 292, 17);
}
public static string GetText21(){
return StringTable.CachedStrings[21] ?? StringTable.CacheString(21, 309, 16);
}
public static string GetText22(){
return StringTable.CachedStrings[22] ?? StringTable.CacheString(22, 325, 18);
}
public static string GetText23(){
return StringTable.CachedStrings[23] ?? StringTable.CacheString(23, 343, 17);
}
public static string GetText24(){
return StringTable.CachedStrings[24] ?? StringTable.CacheString(24, 360, 15);
}
public static string GetText25(){
return StringTable.CachedStrings[25] ?? StringTable.CacheString(25, 375, 14);
}
public static string GetText26(){
return StringTable.CachedStrings[26] ?? StringTable.CacheString(26, 389, 19);
}
public static string GetText27(){
return StringTable.CachedStrings[27] ?? StringTable.CacheString(27, 408, 18);
}
public static string GetText28(){
return StringTable.CachedStrings[28] ?? StringTable.CacheString(28, 426, 17);
}
public static string GetText29(){
return StringTable.CachedStrings[29] ?? StringTable.CacheString(29, 443, 16);
}
public static string GetText30(){
return StringTable.CachedStrings[30] ?? StringTable.CacheString(30, 459, 23);
}
public static string GetText31(){
return StringTable.CachedStrings[31] ?? StringTable.CacheString(31, 482, 22);
}
public static string GetText32(){
return StringTable.CachedStrings[32] ?? StringTable.CacheString(32, 504, 19);
}
public static string GetText33(){
return StringTable.CachedStrings[33] ?? StringTable.CacheString(33, 523, 17);
}
public static string GetText34(){
return StringTable.CachedStrings[34] ?? StringTable.CacheString(34, 540, 20);
}
public static string GetText35(){
return StringTable.CachedStrings[35] ?? StringTable.CacheString(35, 560, 19);
}
/// <summary>
/// Only 5 bytes, 579 to 583.
/// </summary>
public static string GetText36(){
return StringTable.CachedStrings[36] ?? StringTable.CacheString(36, 579, 5);
}
public static string GetText37(){
return StringTable.CachedStrings[37] ?? StringTable.CacheString(37, 584, 19);
}
public static string GetText38(){
return StringTable.CachedStrings[38] ?? StringTable.CacheString(38, 603, 18);
}
public static string GetText39(){
return StringTable.CachedStrings[39] ?? StringTable.CacheString(39, 621, 15);
}
public static string GetText40(){
return StringTable.CachedStrings[40] ?? StringTable.CacheString(40, 636, 14);
}
/// <summary>
/// Two bytes, 650 and 651.
/// </summary>
public static string GetText41(){
return StringTable.CachedStrings[41] ?? StringTable.CacheString(41, 650, 2);
}
public static string GetText42(){
return StringTable.CachedStrings[42] ?? StringTable.CacheString(42, 652, 19);
}
public static string GetText43(){
return StringTable.CachedStrings[43] ?? StringTable.CacheString(43, 671, 20);
}
public static string GetText44(){
return StringTable.CachedStrings[44] ?? StringTable.CacheString(44, 691, 9);
}
public static string GetText45(){
return StringTable.CachedStrings[45] ?? StringTable.CacheString(45, 700, 10);
}
public static string GetText46(){
return StringTable.CachedStrings[46] ?? StringTable.CacheString(46, 710, 25);
}
public static string GetText47(){
return StringTable.CachedStrings[47] ?? StringTable.CacheString(47, 735, 13);
}
public static string GetText48(){
return StringTable.CachedStrings[48] ?? StringTable.CacheString(48, 748, 8);
}
/// <summary>
/// 46 bytes, one of the longer slices; 756 + 46 = 802.
/// </summary>
public static string GetText49(){
return StringTable.CachedStrings[49] ?? StringTable.CacheString(49, 756, 46);
}
public static string GetText50(){
return StringTable.CachedStrings[50] ?? StringTable.CacheString(50, 802, 16);
}
public static string GetText51(){
return StringTable.CachedStrings[51] ?? StringTable.CacheString(51, 818, 20);
}
public static string GetText52(){
return StringTable.CachedStrings[52] ?? StringTable.CacheString(52, 838, 32);
}
public static string GetText53(){
return StringTable.CachedStrings[53] ?? StringTable.CacheString(53, 870, 25);
}
public static string GetText54(){
return StringTable.CachedStrings[54] ?? StringTable.CacheString(54, 895, 10);
}
public static string GetText55(){
return StringTable.CachedStrings[55] ?? StringTable.CacheString(55, 905, 10);
}
/// <summary>
/// Five bytes, 915 to 919.
/// </summary>
public static string GetText56(){
return StringTable.CachedStrings[56] ?? StringTable.CacheString(56, 915, 5);
}
public static string GetText57(){
return StringTable.CachedStrings[57] ?? StringTable.CacheString(57, 920, 15);
}
/// <summary>
/// Four bytes, 935 to 938.
/// </summary>
public static string GetText58(){
return StringTable.CachedStrings[58] ?? StringTable.CacheString(58, 935, 4);
}
public static string GetText59(){
return StringTable.CachedStrings[59] ?? StringTable.CacheString(59, 939, 33);
}
/// <summary>
/// Two bytes at 972 and 973.
/// </summary>
public static string GetText60(){
return StringTable.CachedStrings[60] ?? StringTable.CacheString(60, 972, 2);
}
public static string GetText61(){
return StringTable.CachedStrings[61] ?? StringTable.CacheString(61, 974, 28);
}
/// <summary>
/// The longest GetTextNN slice at 63 bytes; 1002 + 63 = 1065.
/// </summary>
public static string GetText62(){
return StringTable.CachedStrings[62] ?? StringTable.CacheString(62, 1002, 63);
}
public static string GetText63(){
return StringTable.CachedStrings[63] ?? StringTable.CacheString(63, 1065, 25);
}
public static string GetText64(){
return StringTable.CachedStrings[64] ?? StringTable.CacheString(64, 1090, 26);
}
/// <summary>
/// 61 bytes, the second longest among the GetTextNN accessors; it ends at 1177.
/// </summary>
public static string GetText65(){
return StringTable.CachedStrings[65] ?? StringTable.CacheString(65, 1116, 61);
}
public static string GetText66(){
return StringTable.CachedStrings[66] ?? StringTable.CacheString(66, 1177, 23);
}
/// <summary>
/// Ends at 1200 + 41 = 1241, the offset where EX begins with slot 68.
/// </summary>
public static string GetText67(){
return StringTable.CachedStrings[67] ?? StringTable.CacheString(67, 1200, 41);
}
public static string M(){
// Reads the zero-length slice of GetText11 (offset 142, count 0).
return StringTable.CachedStrings[11] ?? StringTable.CacheString(11, 142, 0);
}
/// <summary>
/// Bytes 1241 to 1295 lie past index 255, so the constructor's XOR kept only index &amp; 255 for
/// them: at 1241 that is 217, giving a mask of 217 ^ 170 = 115.
/// </summary>
public static string EX(){
return StringTable.CachedStrings[68] ?? StringTable.CacheString(68, 1241, 55);
}
public static string iE(){
return StringTable.CachedStrings[69] ?? StringTable.CacheString(69, 1296, 15);
}
public static string ie(){
return StringTable.CachedStrings[70] ?? StringTable.CacheString(70, 1311, 9);
}
public static string iF(){
return StringTable.CachedStrings[71] ?? StringTable.CacheString(71, 1320, 13);
}
/// <summary>
/// The @ prefix lets the keyword if serve as a method name; callers write StringTable.@if().
/// </summary>
public static string @if(){
return StringTable.CachedStrings[72] ?? StringTable.CacheString(72, 1333, 7);
}
public static string iG(){
return StringTable.CachedStrings[73] ?? StringTable.CacheString(73, 1340, 5);
}
public static string ig(){
return StringTable.CachedStrings[74] ?? StringTable.CacheString(74, 1345, 13);
}
public static string iH(){
return StringTable.CachedStrings[75] ?? StringTable.CacheString(75, 1358, 10);
}
public static string ih(){
return StringTable.CachedStrings[76] ?? StringTable.CacheString(76, 1368, 9);
}
public static string bN(){
return StringTable.CachedStrings[77] ?? StringTable.CacheString(77, 1377, 12);
}
/// <summary>
/// 32 bytes, 1389 to 1420.
/// </summary>
public static string Es(){
return StringTable.CachedStrings[78] ?? StringTable.CacheString(78, 1389, 32);
}
public static string ET(){
return StringTable.CachedStrings[79] ?? StringTable.CacheString(79, 1421, 24);
}
public static string Et(){
return StringTable.CachedStrings[80] ?? StringTable.CacheString(80, 1445, 11);
}
/// <summary>
/// A single byte at 1456.
/// </summary>
public static string cs(){
return StringTable.CachedStrings[81] ?? StringTable.CacheString(81, 1456, 1);
}
public static string EU(){
return StringTable.CachedStrings[82] ?? StringTable.CacheString(82, 1457, 14);
}
public static string Eu(){
return StringTable.CachedStrings[83] ?? StringTable.CacheString(83, 1471, 23);
}
public static string EV(){
return StringTable.CachedStrings[84] ?? StringTable.CacheString(84, 1494, 16);
}
public static string Ev(){
return StringTable.CachedStrings[85] ?? StringTable.CacheString(85, 1510, 15);
}
/// <summary>
/// EW and Ew differ only in case; each is a 9-byte slice, 1525 and 1534, in slots 86 and 87.
/// </summary>
public static string EW(){
return StringTable.CachedStrings[86] ?? StringTable.CacheString(86, 1525, 9);
}
public static string Ew(){
return StringTable.CachedStrings[87] ?? StringTable.CacheString(87, 1534, 9);
}
public static string aV(){
return StringTable.CachedStrings[88] ?? StringTable.CacheString(88, 1543, 14);
}
public static string o(){
return StringTable.CachedStrings[89] ?? StringTable.CacheString(89, 1557, 22);
}
public static string ER(){
return StringTable.CachedStrings[90] ?? StringTable.CacheString(90, 1579, 18);
}
public static string bl(){
return StringTable.CachedStrings[91] ?? StringTable.CacheString(91, 1597, 8);
}
public static string Er(){
return StringTable.CachedStrings[92] ?? StringTable.CacheString(92, 1605, 11);
}
public static string ES(){
return StringTable.CachedStrings[93] ?? StringTable.CacheString(93, 1616, 19);
}
/// <summary>
/// 77 bytes, the longest slice in the table; 1635 + 77 = 1712.
/// </summary>
public static string hi(){
return StringTable.CachedStrings[94] ?? StringTable.CacheString(94, 1635, 77);
}
public static string Iw(){
return StringTable.CachedStrings[95] ?? StringTable.CacheString(95, 1712, 6);
}
/// <summary>
/// Six bytes, 1718 to 1723, right after the 6-byte Iw.
/// </summary>
public static string aO(){
return StringTable.CachedStrings[96] ?? StringTable.CacheString(96, 1718, 6);
}
public static string IX(){
return StringTable.CachedStrings[97] ?? StringTable.CacheString(97, 1724, 9);
}
public static string Ix(){
return StringTable.CachedStrings[98] ?? StringTable.CacheString(98, 1733, 5);
}
public static string IY(){
return StringTable.CachedStrings[99] ?? StringTable.CacheString(99, 1738, 5);
}
/// <summary>
/// 1743 + 9 = 1752, where the 4-byte IZ starts.
/// </summary>
public static string Iy(){
return StringTable.CachedStrings[100] ?? StringTable.CacheString(100, 1743, 9);
}
public static string IZ(){
return StringTable.CachedStrings[101] ?? StringTable.CacheString(101, 1752, 4);
}
public static string Iz(){
return StringTable.CachedStrings[102] ?? StringTable.CacheString(102, 1756, 7);
}
public static string iA(){
return StringTable.CachedStrings[103] ?? StringTable.CacheString(103, 1763, 13);
}
public static string ia(){
return StringTable.CachedStrings[104] ?? StringTable.CacheString(104, 1776, 10);
}
public static string iB(){
return StringTable.CachedStrings[105] ?? StringTable.CacheString(105, 1786, 10);
}
/// <summary>
/// ib, iC and ic are three consecutive 27-byte slices covering 1796 to 1876.
/// </summary>
public static string ib(){
return StringTable.CachedStrings[106] ?? StringTable.CacheString(106, 1796, 27);
}
public static string iC(){
return StringTable.CachedStrings[107] ?? StringTable.CacheString(107, 1823, 27);
}
public static string ic(){
return StringTable.CachedStrings[108] ?? StringTable.CacheString(108, 1850, 27);
}
/// <summary>
/// One byte at 1877.
/// </summary>
public static string iD(){
return StringTable.CachedStrings[109] ?? StringTable.CacheString(109, 1877, 1);
}
/// <summary>
/// 28 bytes ending at 1906, the start of KP.
/// </summary>
public static string id(){
return StringTable.CachedStrings[110] ?? StringTable.CacheString(110, 1878, 28);
}
public static string KP(){
// Last slice: 1906 + 29 = 1935. This end must not pass the length of EncodedBytes.
return StringTable.CachedStrings[111] ?? StringTable.CacheString(111, 1906, 29);
}
/// <summary>
/// The runtime runs this once, before the first access to any static member, so every accessor sees
/// the allocated cache and the transformed bytes.
/// </summary>
static StringTable(){
// Size 112 covers indexes 0 to 111. Adding a GetTextNN needs a larger array, or its index throws
// IndexOutOfRangeException.
StringTable.CachedStrings = new string[112];
// Stored values that the loop below transforms; changing any byte changes the text of whichever
// slice covers it.
StringTable.EncodedBytes = new byte[]{207, 219, 193, 199, 201, 223, 192, 194, 214, 215, 197, 211, 249, 208, 193, 199, 229, 211, 204, 205, 206, 204, 227, 222, 215, 193, 196, 216, 208, 222, 215, 212, 254, 238, 166, 249, 232, 247, 252, 228, 236, 228, 240, 237, 233, 243, 240, 224, 232, 182, 235, 252, 242, 249, 177, 238, 251, 244, 254, 244, 242, 212, 218, 168, 186, 130, 134, 142, 190, 131, 131, 153, 150, 134, 146, 193, 177, 130, 134, 182, 178, 186, 205, 200, 204, 168, 149, 137, 154, 161, 163, 176, 154, 152, 151, 148, 166, 163, 167, 186, 186, 254, 254, 250, 236, 243, 238, 241, 232, 246, 183, 176, 170, 171, 183, 171, 170, 159, 172, 180, 188, 180, 189, 176, 184, 249, 183, 186, 71, 116, 64, 118, 77, 66, 88, 73, 71, 79, 84, 64, 121, 9, 109, 97, 121, 87, 81, 92, 80, 75, 111, 88, 70, 71, 89, 95, 81, 68, 103, 80, 120, 125, 109, 123, 93, 106, 120, 121, 107, 109, 103, 114, 85, 98, 118, 115, 127, 105, 75, 124, 106, 107, 117, 115, 117, 96, 62, 82, 121, 121, 114, 124, 13, 30, 26, 8, 26, 6, 3, 3, 17, 32, 12, 8, 3, 9, 16, 54, 31, 15, 12, 16, 16, 24, 15, 83, 49, 28, 30, 23, 31, 16, 1, 7, 43, 63, 33, 38, 32, 60, 15, 33, 43, 38, 46, 53, 21, 34, 48, 49, 51, 53, 63, 42, 112, 28, 51, 51, 52, 58, 55, 36, 36, 54, 32, 60, 197, 197, 219, 242, 243, 129, 255, 200, 208, 213, 197, 211, 245, 194, 208, 209, 211, 213, 223, 202, 144, 252, 211, 211, 212, 218, 215, 196, 196, 214, 192, 220, 229, 229, 251, 210, 218, 238, 254, 234, 231, 247, 160, 204, 231, 233, 229, 226, 255, 246, 253, 247, 234, 203, 253, 239, 245, 246, 228, 220, 247, 249, 245, 242, 143, 134, 141, 135, 154, 188, 153, 128, 143, 130, 146, 152, 198, 170, 133, 139, 155, 156, 157, 148, 155, 145, 136, 174, 135, 158, 157, 144, 132, 142, 185, 148, 164, 170, 175, 172, 163, 170, 162, 185, 151, 176, 165, 179, 230, 138, 165, 171, 187, 188, 189, 180, 187, 177, 168, 136, 161, 182, 162, 156, 183, 185, 181, 178, 79, 70, 77, 71, 90, 124, 73, 89, 86, 74, 78, 70, 85, 7, 105, 68, 84, 90, 95, 92, 83, 90, 82, 73, 97, 86, 68, 69, 95, 89, 83, 70, 71, 106, 102, 104, 105, 106, 97, 104, 108, 119, 65, 109, 99, 117, 112, 118, 58, 86, 121, 119, 127, 120, 121, 112, 119, 125, 100, 80, 122, 114, 102, 97, 25, 38, 9, 7, 15, 8, 9, 0, 7, 13, 20, 34, 10, 8, 17, 1, 57, 20, 22, 23, 27, 28, 8, 93, 63, 18, 30, 16, 17, 18, 25, 16, 36, 63, 11, 37, 33, 58, 40, 14, 45, 45, 46, 36, 37, 51, 9, 36, 52, 58, 63, 60, 51, 58, 50, 41, 1, 54, 35, 34, 63, 56, 58, 38, 138, 230, 201, 199, 207, 200, 201, 192, 199, 205, 212, 242, 195, 212, 215, 204, 213, 213, 245, 216, 208, 222, 219, 216, 223, 214, 222, 197, 250, 222, 194, 208, 217, 227, 233, 251, 235, 175, 193, 236, 236, 226, 231, 228, 235, 226, 234, 241, 214, 242, 238, 252, 205, 247, 253, 239, 247, 222, 241, 255, 247, 240, 241, 248, 143, 133, 156, 186, 154, 142, 138, 139, 177, 138, 132, 132, 141, 142, 135, 142, 218, 182, 153, 151, 159, 152, 153, 144, 151, 157, 132, 162, 159, 147, 145, 158, 163, 168, 163, 132, 175, 161, 173, 170, 167, 174, 165, 175, 178, 148, 173, 168, 170, 183, 189, 249, 141, 182, 184, 184, 185, 186, 179, 186, 133, 190, 185, 165, 70, 78, 123, 64, 74, 74, 71, 68, 65, 72, 27, 1, 118, 82, 70, 73, 83, 88, 24, 109, 91, 76, 72, 29, 97, 70, 83, 82, 83, 68, 71, 101, 120, 98, 126, 104, 122, 106, 44, 89, 103, 112, 116, 33, 85, 114, 103, 102, 127, 104, 107, 109, 123, 103, 104, 50, 122, 103, 125, 125, 127, 121, 112, 112, 18, 69, 0, 29, 3, 3, 34, 2, 66, 10, 14, 5, 3, 31, 74, 13, 14, 22, 20, 89, 10, 16, 92, 31, 23, 83, 22, 30, 3, 25, 16, 54, 43, 40, 32, 44, 99, 12, 35, 35, 54, 49, 47, 45, 40, 40, 105, 54, 46, 52, 42, 60, 13, 48, 49, 56, 38, 59, 57, 63, 49, 119, 35, 48, 196, 223, 136, 222, 220, 192, 194, 202, 152, 131, 219, 196, 222, 218, 136, 133, 232, 222, 201, 204, 219, 204, 200, 135, 146, 200, 226, 212, 199, 194, 209, 198, 254, 246, 233, 249, 254, 227, 229, 238, 227, 247, 233, 238, 232, 168, 238, 246, 245, 245, 203, 240, 249, 241, 253, 241, 192, 192, 245, 226, 229, 254, 251, 251, 188, 138, 132, 156, 139, 156, 161, 132, 145, 144, 137, 143, 129, 199, 146, 132, 150, 142, 157, 138, 222, 150, 146, 221, 158, 156, 151, 152, 152, 215, 149, 129, 190, 174, 165, 185, 186, 225, 130, 162, 226, 160, 175, 173, 170, 162, 167, 177, 181, 169, 248, 144, 154, 255, 175, 173, 183, 176, 185, 183, 191, 178, 176, 150, 69, 71, 68, 76, 77, 91, 67, 95, 2, 3, 78, 78, 82, 7, 66, 74, 79, 85, 92, 25, 72, 86, 93, 29, 83, 67, 64, 93, 95, 84, 85, 65, 99, 100, 102, 38, 126, 127, 62, 35, 114, 115, 50, 66, 106, 104, 113, 97, 89, 116, 118, 119, 123, 124, 104, 48, 93, 125, 114, 126, 119, 101, 112, 124, 4, 12, 56, 27, 1, 8, 30, 8, 17, 16, 54, 83, 41, 44, 35, 0, 14, 63, 25, 13, 31, 47, 19, 20, 28, 7, 50, 4, 21, 28, 17, 1, 57, 20, 11, 38, 35, 63, 32, 40, 54, 38, 5, 51, 52, 40, 54, 101, 40, 62, 44, 44, 44, 49, 53, 51, 53, 115, 34, 52, 37, 34, 56, 33, 217, 139, 251, 221, 207, 221, 216, 234, 199, 215, 228, 192, 210, 198, 244, 202, 211, 213, 204, 251, 203, 220, 215, 216, 198, 192, 144, 215, 217, 197, 148, 206, 222, 234, 250, 238, 235, 251, 197, 233, 255, 196, 229, 245, 194, 230, 240, 228, 202, 244, 241, 247, 234, 221, 233, 254, 249, 246, 228, 226, 201, 210, 230, 231, 133, 153, 175, 140, 154, 187, 158, 140, 129, 134, 167, 147, 135, 151, 140, 183, 149, 140, 139, 166, 189, 144, 145, 141, 158, 150, 132, 148, 179, 133, 134, 154, 184, 235, 186, 172, 186, 186, 190, 163, 171, 173, 167, 225, 180, 162, 183, 176, 182, 175, 171, 249, 184, 176, 174, 253, 129, 167, 177, 163, 162, 144, 177, 161, 126, 89, 73, 74, 75, 104, 94, 76, 82, 75, 114, 78, 81, 84, 4, 94, 111, 85, 81, 72, 75, 90, 117, 121, 79, 116, 85, 69, 98, 69, 85, 86, 111, 76, 122, 104, 126, 103, 94, 98, 117, 112, 95, 68, 116, 117, 107, 119, 93, 126, 108, 77, 108, 126, 127, 120, 85, 97, 113, 97, 126, 69, 123, 98, 25, 41, 9, 29, 13, 7, 9, 9, 48, 6, 19, 17, 9, 9, 23, 0, 37, 56, 23, 20, 14, 19, 25, 9, 23, 39, 24, 20, 86, 22, 4, 5, 38, 34, 43, 40, 58, 38, 35, 35, 98, 48, 52, 46, 54, 55, 33, 33, 122, 57, 61, 58, 63, 42, 47, 56, 114, 60, 54, 113, 55, 57, 116, 32, 196, 206, 208, 217, 203, 204, 216, 200, 198, 131, 197, 211, 212, 200, 214, 139, 239, 203, 220, 216, 202, 218, 255, 213, 215, 208, 219, 158, 135, 153, 132, 197, 248, 228, 240, 240, 219, 252, 233, 255, 242, 241, 239, 249, 255, 215, 229, 246, 233, 236, 247, 235, 250, 228, 172, 224, 168, 232, 161, 236, 212, 246, 231, 252, 137, 158, 152, 141, 143, 155, 137, 172, 134, 135, 146, 132, 149, 148, 133, 149, 138, 173, 157, 139, 141, 150, 147, 147, 134, 150, 156, 148, 155, 146, 128, 135, 179, 166, 169, 167, 187, 174, 160, 224, 161, 171, 165, 162, 173, 133, 177, 172, 182, 191, 177, 183, 185, 255, 168, 181, 183, 243, 162, 180, 177, 190, 167, 161, 88, 74, 92, 64, 65, 65, 12, 95, 71, 83, 79, 83, 82, 117, 65, 66, 83, 72, 76, 75, 95, 75, 85, 82, 92, 9, 16, 67, 83, 80, 93, 70, 126, 110, 122, 108, 106, 91, 99, 102, 103, 109, 32, 104, 98, 61, 36, 57, 36, 79, 119, 114, 123, 113, 60, 126, 122, 118, 115, 122, 115, 115, 58, 64, 26, 15, 9, 29, 11, 79, 30, 8, 18, 12, 18, 21, 70, 4, 11, 8, 10, 23, 29, 13, 27, 81, 46, 24, 21, 26, 3, 5, 19, 5, 17, 17, 106, 40, 39, 57, 55, 97, 30, 40, 50, 44, 50, 53, 102, 33, 37, 44, 54, 62, 60, 99, 126, 10, 44, 57, 51, 39, 53, 29, 57, 48, 15, 32, 218, 207, 201, 221, 203, 242, 140, 255, 199, 205, 197, 214, 235, 194, 202, 208, 251, 201, 202, 214, 201, 215, 200, 201, 194, 192, 138, 158, 153, 197, 209, 219, 239, 252, 166, 224, 224, 249, 237, 225, 235, 231, 175, 194, 192, 197, 241, 235, 254, 247, 253, 208, 250, 250, 242, 233, 251, 245, 249, 244, 228, 212, 251, 251, 158, 142, 134, 157, 157, 171, 137, 143, 151, 132, 206, 145, 138, 142, 151, 145, 150, 148, 155, 152, 146, 209, 137, 141, 150, 146, 132, 148, 133, 217, 144, 144, 168, 190, 175, 178, 236, 188, 184, 172, 182, 182, 179, 227, 252, 229, 177, 171, 177, 181, 183, 174, 176, 253, 240, 255, 179, 191, 181, 163, 162, 245, 238, 247, 127, 91, 76, 72, 90, 74, 12, 68, 76, 69, 79, 83, 75, 70, 80, 76, 85, 85, 24, 80, 77, 31, 82, 82, 70, 19, 81, 71, 87, 94, 88, 84, 104, 103, 109, 41, 124, 102, 107, 101, 118, 35, 110, 110, 113, 41, 38, 120, 105, 111, 121, 109, 107, 108, 105, 109, 118, 114, 100, 116, 123, 118, 122, 113, 11, 31, 7, 27, 23, 14, 0, 8, 16, 23, 14, 14, 18, 2, 23, 3, 8, 30, 29, 56, 18, 26, 14, 9, 30, 26, 30, 26, 0, 18, 6, 6, 35, 36, 38, 37, 47, 59, 41, 62, 54, 21, 37, 51, 53, 46, 43, 43, 63, 35, 40, 48, 44, 38, 26, 47, 55, 54, 53, 41, 38, 62, 38, 44, 250, 202, 193, 205, 250, 199, 197, 222, 130, 215, 197, 210, 210, 135, 198, 208, 211, 215, 220, 153, 219, 199, 204, 212, 192, 214, 212, 145, 217, 217, 148, 149, 235, 229, 236, 169, 237, 238, 226, 173, 236, 236, 160, 237, 233, 233, 227, 224, 232, 187, 250, 252, 190, 234, 239, 248, 246, 189, 196, 249, 255, 228, 180, 225, 143, 152, 156, 201, 140, 154, 133, 129, 134, 195, 133, 153, 150, 142, 150, 128, 137, 219, 151, 151, 222, 209, 165, 146, 135, 211, 152, 144, 128, 146, 212, 129, 162, 174, 232, 165, 175, 187, 169, 190, 182, 227, 182, 164, 180, 180, 173, 170, 180, 245, 176, 173, 170, 175, 175, 231, 253, 252, 165, 161, 178, 182, 160, 176, 89, 5, 65, 71, 88, 78, 64, 68, 70, 12, 67, 73, 67, 68, 79,};
// The XOR is its own inverse, so running this loop a second time would restore the initializer's
// values and spoil every slice not yet cached; it must run only here, once.
for(int index = 0; index < StringTable.EncodedBytes.Length; index++){
// The int XOR keeps the index's high bits but the byte cast drops them, so only index & 255
// matters: index 300 gives 44, and 44 ^ 170 = 134 is the mask for that byte.
StringTable.EncodedBytes[index] = (byte)((int)StringTable.EncodedBytes[index] ^ index ^ 170);
}
}
}
}
