/*
 * Gives names to arriving workers from a static list shared by all of them. The first call returns
 * a fixed literal and picks a random start index. Each later call returns the name at the current
 * index and advances it, wrapping with modulo, so names repeat once the list is used up.
 */
using UnityEngine;

public class WorkerNamer : MonoBehaviour 
{
    // Names handed out to arriving workers
    static string[] nameArray = new string[] {
        "crew_001", "crew_002", "crew_003", "crew_004", "crew_005", "crew_006", "crew_007", "crew_008", "crew_009",
        "crew_010", "crew_011", "crew_012", "crew_013", "crew_014", "crew_015", "crew_016", "crew_017", "crew_018", "crew_019", "crew_020",
        "crew_021", "crew_022", "crew_023", "crew_024", "crew_025", "crew_026", "crew_027", "crew_028", "crew_029", "crew_030",
        "crew_031", "crew_032", "crew_033", "crew_034", "crew_035", "crew_036", "crew_037", "crew_038", "crew_039", "crew_040",
        "crew_041", "crew_042", "crew_043", "crew_044", "crew_045", "crew_046", "crew_047", "crew_048", "crew_049", "crew_050",
        "crew_051", "crew_052", "crew_053", "crew_054", "crew_055", "crew_056", "crew_057", "crew_058", "crew_059", "crew_060",
        "crew_061", "crew_062", "crew_063", "crew_064", "crew_065", "crew_066", "crew_067", "crew_068", "crew_069", "crew_070",
        "crew_071", "crew_072", "crew_073", "crew_074", "crew_075", "crew_076", "crew_077", "crew_078", "crew_079", "crew_080",
        "crew_081", "crew_082", "crew_083", "crew_084", "crew_085", "crew_086", "crew_087", "crew_088", "crew_089", "crew_090",
        "crew_091", "crew_092", "crew_093", "crew_094", "crew_095", "crew_096", "crew_097", "crew_098", "crew_099", "crew_100",
        "crew_101", "crew_102", "crew_103", "crew_104", "crew_105", "crew_106", "crew_107", "crew_108", "crew_109", "crew_110",
        "crew_111", "crew_112", "crew_113", "crew_114", "crew_115", "crew_116", "crew_117", "crew_118", "crew_119", "crew_120",
        "crew_121", "crew_122", "crew_123", "crew_124", "crew_125", "crew_126", "crew_127", "crew_128", "crew_129", "crew_130",
        "crew_131", "crew_132", "crew_133", "crew_134", "crew_135", "crew_136", "crew_137", "crew_138", "crew_139", "crew_140",
        "crew_141", "crew_142", "crew_143", "crew_144", "crew_145", "crew_146", "crew_147", "crew_148", "crew_149", "crew_150",
        "crew_151", "crew_152", "crew_153", "crew_154", "crew_155", "crew_156", "crew_157", "crew_158", "crew_159", "crew_160",
        "crew_161", "crew_162", "crew_163", "crew_164", "crew_165", "crew_166", "crew_167", "crew_168", "crew_169", "crew_170",
        "crew_171", "crew_172", "crew_173", "crew_174", "crew_175", "crew_176", "crew_177", "crew_178", "crew_179", "crew_180",
        "crew_181", "crew_182", "crew_183", "crew_184", "crew_185", "crew_186", "crew_187", "crew_188", "crew_189", "crew_190",
        "crew_191", "crew_192", "crew_193", "crew_194", "crew_195", "crew_196", "crew_197", "crew_198", "crew_199", "crew_200",
        "crew_201", "crew_202", "crew_203", "crew_204", "crew_205", "crew_206", "crew_207", "crew_208", "crew_209", "crew_210",
        "crew_211", "crew_212", "crew_213", "crew_214", "crew_215", "crew_216", "crew_217", "crew_218", "crew_219", "crew_220",
        "crew_221", "crew_222", "crew_223", "crew_224", "crew_225", "crew_226", "crew_227", "crew_228", "crew_229", "crew_230",
        "crew_231", "crew_232", "crew_233", "crew_234", "crew_235", "crew_236", "crew_237", "crew_238", "crew_239", "crew_240",
        "crew_241", "crew_242", "crew_243", "crew_244", "crew_245", "crew_246", "crew_247", "crew_248", "crew_249", "crew_250",
        "crew_251", "crew_252", "crew_253", "crew_254", "crew_255", "crew_256", "crew_257", "crew_258", "crew_259", "crew_260",
        "crew_261", "crew_262", "crew_263", "crew_264", "crew_265", "crew_266", "crew_267", "crew_268", "crew_269", "crew_270",
        "crew_271", "crew_272", "crew_273", "crew_274", "crew_275", "crew_276", "crew_277", "crew_278", "crew_279", "crew_280",
        "crew_281", "crew_282", "crew_283", "crew_284", "crew_285", "crew_286", "crew_287", "crew_288", "crew_289", "crew_290",
        "crew_291", "crew_292", "crew_293", "crew_294", "crew_295", "crew_296", "crew_297", "crew_298", "crew_299", "crew_300",
        "crew_301", "crew_302", "crew_303", "crew_304", "crew_305", "crew_306", "crew_307", "crew_308", "crew_309", "crew_310",
        "crew_311", "crew_312", "crew_313", "crew_314"
    };

    /// <summary>
    /// -1 marks that no name has been handed out yet. Any other value is the index of the next
    /// name.
    /// </summary>
    static int nextName = -1;

    public static string GetNextName() 
    {
        if(nextName == -1) 
        {
            // The integer overload of Random.Range excludes its maximum, so the start index is 0
            // to Length-1.
            nextName = Random.Range(0, nameArray.Length);
            return "torvator"; // haha
        }

        // The post-increment returns the current index and then advances it. Example: with 314
        // names and a start of 313, calls return index 313 and then 314 % 314 = 0, wrapping to the
        // front.
        return nameArray[nextName++ % nameArray.Length];
       
    }
}
