/*
 * Names the database tables and columns for logged vision events, input images, golden-image
 * storage and batch processing, plus an enum of event kinds. Member names and stored text often
 * differ in case or wording; for example, RawHeight holds "IMAGE_TRUE_HEIGHT". Anything built from
 * these constants gets the values, not the member names.
 */
namespace GALMEZA.Vision.Core.Constants
{
    public static class TableName
    {
        /// <summary>
        /// Members take the default values 0 through 5 in declaration order. Inserting a member
        /// anywhere but the end renumbers those after it and changes what any stored number maps
        /// to.
        /// </summary>
        public enum VisionEvent
        {
            IMAGE_PROCESS_ACTION,
            LIBRARY_SEARCH,
            LOOP_CONNECTION,
            LIBRARY_BATCH_PROCESS,
            FIND_DEFECT,
            FEATURE_SET
        }

        public const string EventTableName = "LogEvent";
        public const string EventTableId = "ID";
        public const string PatternGALMEZANumber = "GALMEZA_PATTERN_NUMBER";

        //Events Fields
        public const string EventDateCreated = "DATE_CREATED";
        public const string ImageProcessOrder = "IMAGE_PROCESS_ORDER";
        public const string ImageProcessOperation = "IMAGE_PROCESS_OPERATION";
        public const string ImageProcessActionUsed = "IMAGE_PROCESS_ACTION_USED";
        public const string EventRepairToolUsed = "REPAIR_TOOL_USED";
        public const string ParameterUsed = "CONFIG_USED";
        public const string PreProcessParameterUsed = "PRE_PROCESS_ACTION_USED";
        public const string ImageProcessAxisUsed = "IMAGE_PROCESS_AXIS_USED";
        public const string GoldenImageMode = "GOLDEN_IMG_MODE";
        public const string GoldenImageModeValue = "GOLDEN_IMG_MODE_V";
        public const string Event_Status = "EVENT_STATUS";
        public const string Event_Status_Code = "EVENT_STATUS_CODE";
        public const string Is_Failed_Process = "IS_FAILED_PROCESS";
        public const string Event_Result_Information = "EVENT_PROCESSING_RESULT_INFORMATION";
        public const string Event_Information = "EVENT_INFORMATION";
        public const string MoreInformation = "MORE_INFORMATION";

        //Single Images
        public const string InputBitmaps_Event_Table_Name = "Input_Tiles_Event_Table";
        /// <summary>
        /// The text "Job_Name" differs only in case from StandardName.Job_Name ("JOB_NAME"), so an
        /// ordinal comparison treats them as two different keys.
        /// </summary>
        public const string Job_Name = "Job_Name";
        public const string Module_Name = "Module_Name";
        public const string IMAGE_FILE_NAME = "IMAGE_FILE_NAME";
        public const string RawHeight = "IMAGE_TRUE_HEIGHT";
        public const string RawWidth = "IMAGE_TRUE_WIDTH";
        public const string As_Green_Input = "As_Green_Input";

        //variables with constant value which is used to distinguish field name in the table
        public const string Enable_Tunning_Debug_Mode = "Enable_Tunning_Debug_Mode";
    }

    /// <summary>
    /// Upper-case table names with underscores. Sample_Description_Column is a column name kept
    /// alongside them, as its suffix and value show.
    /// </summary>
    public static class ProcessingDbTableName
    {
        //Golden Image
        public const string Recipe_Data_Storage_Table = "RECIPE_DATA_STORAGE_TABLE";
        public const string Input_Bitmap_Data_Storage_Table = "INPUT_BITMAP_DATA_STORAGE_TABLE";
        public const string QA_Job_Info = "QA_JOB_INFO";

        //Batch Process
        public const string Recipe_Processing_Table = "RECIPE_PROCESSING_TABLE";
        public const string Batch_Process_Main_Table = "BATCH_PROCESS";
        public const string Batch_Process_Sub_Table = "BATCH_PROCESS_TRANSACTIONS";

        public const string Sample_Description_Column = "Sample_Description";
        public const string Configuration_Table = "CONFIGURATIONS";
    }
}
