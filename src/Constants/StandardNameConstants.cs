/*
 * Defines a pass/fail result code and name sets for configuration keys, defect records, golden and
 * test axis fields, tabular column layouts and list file names. All names are compile-time
 * constants, so their values are fixed into callers at build time. Some values repeat across
 * classes: StandardName.Defect_Class and ColumnName.DEFECT_CLASS_COL are both "DEFECT_CLASS".
 * Lookalikes such as JobName and Job_Name here and TableName.Job_Name are three distinct strings.
 */
namespace GALMEZA.Vision.Core.Constants
{
    /// <summary>
    /// The explicit values make PASS 0 and FAIL 1, so casting a stored 0 or 1 stays correct even if
    /// the members are reordered. Any other integer still casts without error but matches neither
    /// member.
    /// </summary>
    public enum ResultStatus
    {
        PASS = 0,
        FAIL = 1
    }

    /// <summary>
    /// Keys for records and settings. The groups use different conventions: record fields are upper
    /// case with underscores, while configuration and execution entries are PascalCase or spaced
    /// text, so each key must be copied exactly.
    /// </summary>
    public static class StandardName
    {
        // Configuration
        public const string AlgorithmVersion = "AlgorithmVersion";
        public const string AlgorithmName = "AlgorithmName";
        public const string TimeStamp = "TimeStamp";
        public const string IsDebugMode = "IsDebugMode";

        //HO
        public const string UpdatedROIConfig = "Updated ROI Config";
        public const string HitScoreConfig = "HO Mask Generation Configuration";
        public const string IMCConfig = "IMC Configuration";
        public const string AttributeConfig = "Attribute Details";
        public const string SamplingAlgorithms = "Sampling Algorithms";
        public const string TpcRecipe = "TPC Recipe";
        public const string BadPixelMask = "Bad Pixel Mask";

        //Execution
        public const string Input_Images_Count = "Input Images Count";
        public const string Output_Images_Count = "Output Images Count";

        //Generic
        public const string Defect_Class = "DEFECT_CLASS";
        /// <summary>
        /// The field name differs from the value "TARGET". GALMEZA_Target holds the separate value
        /// "GALMEZA_TARGET".
        /// </summary>
        public const string Target_GALMEZA_Code = "TARGET";
        public const string GALMEZA_Target = "GALMEZA_TARGET";
        public const string RecipeReference = "RECIPE_REFERENCE";
        public const string Defect_Reference = "DEFECT_REFERENCE";
        public const string Defect_Reference_Information = "DEFECT_REFERENCE_INFORMATION";

        public const string Defect_Attribute_Score = "DEFECT_ATTRIBUTE_SCORE";
        public const string Defect_Tile_X_Position = "Tile_X_Position";
        public const string Defect_Tile_Y_Position = "Tile_Y_Position";
        public const string Defect_Tile_Row = "Tile_Row";
        public const string Defect_Tile_Column = "Tile_Column";
        public const string Defect_ROI_Number = "ROI";
        public const string Defect_Inner_Diameter = "Inner_Diameter";
        public const string Is_DCT_Culture = "Is_DCT_Culture";
        /// <summary>
        /// Same text as TableName.IMAGE_FILE_NAME, so the two constants compare equal.
        /// </summary>
        public const string IMAGE_FILE_NAME = "IMAGE_FILE_NAME";
        public const string EventMasterId = "EVENT_MASTER_ID";
        public const string SerialNumber = "SERIAL_NUMBER";
        public const string GALMEZA_Directory = "GALMEZA_DIRECTORY";
        public const string Image_Path_Display = "IMAGE_PATH";
        public const string Performed_Algorithm = "PERFORMED_ALGORITHM";
        public const string Image_Depth = "IMAGE_DEPTH";

        public const string Job_Name = "JOB_NAME";

        public const string SetCenter = "Set Center";
        public const string IsSetCenter = "IS_SET_CENTER";
        public const string Is_Map_Mode = "IS_MAP_MODE";

        //IMST
        public const string Is_Archived = "IS_ARCHIVED";
        public const string Archived_Path = "ARCHIVED_PATH";
        public const string DestinationList = "Destination List";

        // IMST Algo
        public const string Golden_XAxis_F_OD = "GOLDEN_XAXIS_F_OD";
        public const string Golden_YAxis_F_OD = "GOLDEN_YAXIS_F_OD";
        public const string Golden_XAxis_R_OD = "GOLDEN_XAXIS_R_OD";
        public const string Golden_YAxis_R_OD = "GOLDEN_YAXIS_R_OD";
        public const string Golden_XAxis_F_ID = "GOLDEN_XAXIS_F_ID";
        public const string Golden_YAxis_F_ID = "GOLDEN_YAXIS_F_ID";
        public const string Golden_XAxis_R_ID = "GOLDEN_XAXIS_R_ID";
        public const string Golden_YAxis_R_ID = "GOLDEN_YAXIS_R_ID";

        /// <summary>
        /// Together with the Golden_ block above, these sixteen keys cover every combination of
        /// GOLDEN or TEST, X or Y axis, F or R, and OD or ID. That is 2×2×2×2 keys, each written
        /// once.
        /// </summary>
        public const string Test_XAxis_F_OD = "TEST_XAXIS_F_OD";
        public const string Test_YAxis_F_OD = "TEST_YAXIS_F_OD";
        public const string Test_XAxis_R_OD = "TEST_XAXIS_R_OD";
        public const string Test_YAxis_R_OD = "TEST_YAXIS_R_OD";
        public const string Test_XAxis_F_ID = "TEST_XAXIS_F_ID";
        public const string Test_YAxis_F_ID = "TEST_YAXIS_F_ID";
        public const string Test_XAxis_R_ID = "TEST_XAXIS_R_ID";
        public const string Test_YAxis_R_ID = "TEST_YAXIS_R_ID";
        public const string On_Performance_Mode = "On_Performance_Mode";

        // MIS
        public const string PerformanceTestMode = "PerformanceTestMode";

        public const string UniqueScenario = "UniqueScenario";
        public const string UniqueImage = "UniqueImage";
        public const string DefectCount = "DefectCount";
        // VIF
        public const string JobName = "JobName";

        // TIT
        public const string Caller = "Caller";

        public const string Message = "Message";

        /// <summary>
        /// "TILE_COLUMN" and, below, "TILE_ROW" differ only in case from Defect_Tile_Column
        /// ("Tile_Column") and Defect_Tile_Row ("Tile_Row"), so they are distinct keys under
        /// ordinal comparison.
        /// </summary>
        public const string Tile_Column = "TILE_COLUMN";

        public const string Tile_Row = "TILE_ROW";

        public const string SamplingCoordJSON = "Sampling_Coord_JSON";
    }

    /// <summary>
    /// Format to be followed when declaring the Column names
    /// COLUMN_<COLUMN_NAME>_COL e.g C1_X_AXIS_COL
    /// Format to be followed when declaring the Column index
    /// COLUMN_<COLUMN_NAME>_IDX e.g C1_X_AXIS_IDX
    /// </summary>
    public static class ColumnName
    {
        /// <summary>
        /// The _IDX values are strings, not integers, so using one as a position needs int.Parse;
        /// for example, int.Parse(DEFECT_WIDTH_IDX) gives 2.
        /// </summary>
        public const string C1_X_AXIS_COL = "C1_X_AXIS";
        public const string C1_X_AXIS_IDX = "0";

        public const string C1_Y_AXIS_COL = "C1_Y_AXIS";
        public const string C1_Y_AXIS_IDX = "1";

        public const string DEFECT_WIDTH_COL = "DEFECT_WIDTH";
        public const string DEFECT_WIDTH_IDX = "2";

        public const string DEFECT_HEIGHT_COL = "DEFECT_HEIGHT";
        public const string DEFECT_HEIGHT_IDX = "3";

        /// <summary>
        /// A second layout starts here with its own indices. X_AXIS_IDX is "0" like C1_X_AXIS_IDX,
        /// but index "2" is DEFECT_CLASS here and DEFECT_WIDTH in the first layout, so an index
        /// means something only together with its layout.
        /// </summary>
        public const string X_AXIS_COL = "X_AXIS";
        public const string X_AXIS_IDX = "0";

        public const string Y_AXIS_COL = "Y_AXIS";
        public const string Y_AXIS_IDX = "1";

        public const string DEFECT_CLASS_COL = "DEFECT_CLASS";
        public const string DEFECT_CLASS_IDX = "2";
    }

    /// <summary>
    /// Upper-case base names that carry no file extension or directory part.
    /// </summary>
    public static class FileName
    {
        public const string DefectList = "DEFECT_LIST";
        public const string Attribute = "ATTRIBUTE";
        public const string DPList = "DP_LIST";
    }
}
