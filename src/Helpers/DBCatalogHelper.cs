/*
 * Seeds and migrates the database catalog of vision process methods and preprocess methods, each
 * with its default parameter definitions. CreateGlobalMethodCatalog runs the process-method pass
 * and then the preprocess pass. Each pass opens its own VDatabaseService and ends with one
 * SaveChanges call. Missing method types are created with their full parameter lists, and existing
 * ones are mostly left alone. The exceptions are a few layout migrations: Histogram is rebuilt,
 * BitwiseOperation is extended, and RelationalOperation and MathOperation have their old single
 * "value" parameter turned into Red, Green and Blue. When parameters are appended to an existing
 * preprocess method, every preprocess using it gets values for them, and UpdateDefaultValues then
 * copies Red into Green and Blue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALMEZA.Vision.DB;
using GALMEZA.Vision.DB.Services;
using GALMEZA.CommonModels;
using GALMEZA.Vision.Core.Models;
using Emgu.CV.CvEnum;
using Emgu.CV.OCR;
using Microsoft.EntityFrameworkCore;
using GALMEZA.CommonModels.Parameter;

namespace GALMEZA.Vision.Core.Helpers
{
    /// <summary>
    /// Holds no state of its own. Every method opens a fresh VDatabaseService in a using block, so
    /// nothing tracked by Entity Framework carries over between calls.
    /// </summary>
    public static class DBCatalogHelper
    {
        /// <summary>
        /// Entry point for building the catalog. It can be run repeatedly because each pass only
        /// adds what is missing or migrates layouts it recognises.
        /// </summary>
        public static void CreateGlobalMethodCatalog()
        {
            // Each pass has its own try block, so an exception in the process-method pass still
            // lets the preprocess pass run. Neither pass rethrows, so callers see no exception
            // from either.
            try
            {
                CreateProcessMethods();
            }
            catch (Exception e)
            {
            }

            // Runs second and uses a separate database service. It neither reads nor depends on
            // anything the process-method pass tracked.
            try {
                UpdatePreprocessMethods();
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Walks the process method type values 0 to 10 and builds a parameter list for each type
        /// that has none stored. For Histogram it also rebuilds a stored method whose parameter
        /// count is not 3. All creations and removals are tracked on one service and written by the
        /// single SaveChanges at the end.
        /// </summary>
        private static void CreateProcessMethods()
        {
            // Declared outside the loop and captured by the FirstOrDefault predicate. The query
            // runs immediately, so each pass reads the current value.
            int i = 0;

            using (VDatabaseService vds = new())
            {
                // Holds the stored method for the current type, or null when that type has not
                // been created yet.
                ProcessMethod? pmethod;
                // One list is reused for all eleven types. It is cleared at the top of each pass,
                // so a type never inherits parameters built for the previous one.
                var paramList = new List<ParameterBase>();

                // The bound 11 sets how many type values are visited. A value with no matching
                // case below leaves the list empty, so nothing is created for it.
                for (i = 0; i < 11; i++)
                {
                    paramList.Clear();
                    // Matches on the stored integer Type column. If several rows share a type,
                    // only the first one returned is considered.
                    pmethod = vds.ProcessMethods.FirstOrDefault(x => x.Type == i);
                    if (pmethod is not null)
                    {
                        // Loads the stored parameters explicitly. The Histogram case reads
                        // ProcessParameters.Count and removes those rows, so both need the actual
                        // stored rows to be present.
                        vds.Entry(pmethod).Collection(e => e.ProcessParameters).Load();
                    }

                    // Goes through byte before the enum cast. The values 0 to 10 fit, so the cast
                    // never loses data here.
                    switch ((ProcessMethodType)(byte)i)
                    {
                        // Two parameters: "Type" is an enum bound to TemplateMatchNormedType with
                        // bounds 0 to 2 and default 2, and "Percentage" is a double from 0 to 100
                        // with default 80. The same pair opens BlobTemplateMatching.
                        case ProcessMethodType.TemplateMatching:
                            {
                                // The pattern used by most cases: if the method already exists,
                                // break with an empty list. The check after the switch then skips
                                // creation, and stored parameters are never changed.
                                if (pmethod is not null) // Exists already
                                {
                                    break;
                                }

                                // In every call the last argument counts up from 0 in the order
                                // parameters are added. Keep that sequence unbroken when inserting
                                // or reordering entries.
                                paramList.Add(new ParameterBase("Type", DataType.Enum, 2, 0, 2, ParityType.None, true, typeof(TemplateMatchNormedType), false, false, null, 0));
                                paramList.Add(new ParameterBase("Percentage", DataType.Double, 80d, 0d, 100d, ParityType.WholeNumber, true, null, true, false, null, 1));

                                break;
                            }
                        // Creates ten parameters numbered 0 to 9, grouped by the existing comments
                        // into detection settings, display, input and output.
                        case ProcessMethodType.BlobDetection:
                            {
                                if (pmethod is not null) // Exists already
                                {
                                    break;
                                }

                                // The three Bit flags in this list all default to false and carry
                                // null bounds, since a bit has no range.
                                paramList.Add(new ParameterBase("isPreprocessed", DataType.Bit, false, null, null, ParityType.None, true, null, false, false, null, 0));
                                paramList.Add(new ParameterBase("getMinAreaRect", DataType.Bit, false, null, null, ParityType.None, true, null, false, false, null, 1));
                                // Allows 0 to 5000 blobs with a default of 50.
                                // BlobTemplateMatching declares the same parameter with the same
                                // bounds.
                                paramList.Add(new ParameterBase("maxBlobsAllowed", DataType.Int32, 50, 0, 5000, ParityType.None, true, null, false, false, null, 2));

                                // Image display
                                paramList.Add(new ParameterBase("lineThickness", DataType.Int32, 2, 1, 15, ParityType.None, true, null, false, false, null, 3));

                                // Input
                                paramList.Add(new ParameterBase("kernelSize", DataType.Int32, 3, 3, 7, ParityType.Odd, true, null, false, false, null, 4));
                                // Canny thresholds here are Int32 from 0 to 500, defaulting to 50
                                // and 100. CornerDetection declares its Canny thresholds as UInt32
                                // bounded by byte.MinValue and byte.MaxValue instead.
                                paramList.Add(new ParameterBase("cannyLowerThreshold", DataType.Int32, 50, 0, 500, ParityType.None, true, null, false, false, null, 5));
                                paramList.Add(new ParameterBase("cannyUpperThreshold", DataType.Int32, 100, 0, 500, ParityType.None, true, null, false, false, null, 6));

                                // Output
                                paramList.Add(new ParameterBase("MinCount", DataType.ULong, 0, 0, uint.MaxValue, ParityType.WholeNumber, true, null, true, false, null, 7));
                                // MinCount and MaxCount have the same type, default and bounds (0
                                // to uint.MaxValue), even though the type is ULong. They differ
                                // only in parity, WholeNumber versus Wildcard, and in their
                                // number.
                                paramList.Add(new ParameterBase("MaxCount", DataType.ULong, 0, 0, uint.MaxValue, ParityType.Wildcard, true, null, true, false, null, 8));
                                paramList.Add(new ParameterBase("ShowIndexes", DataType.Bit, false, null, null, ParityType.None, true, null, false, false, null, 9));

                                break;
                            }
                        // Creates fourteen parameters: six line settings prefixed L_ numbered 0 to
                        // 5, seven circle settings prefixed C_ numbered 6 to 12, and
                        // maxResultsAllowed as 13.
                        case ProcessMethodType.HoughLineCircle:
                            {
                                if (pmethod is not null) // Exists already
                                {
                                    break;
                                }

                                // The first enum parameter is bound to HoughOperation with bounds
                                // 0 to 1 and default 0.
                                paramList.Add(new ParameterBase("L_operation", DataType.Enum, 0, 0, 1, ParityType.None, true, typeof(HoughOperation), false, false, null, 0));
                                paramList.Add(new ParameterBase("L_rhoResolution", DataType.Double, 1, 1, 10000, ParityType.None, true, null, false, false, null, 1));
                                paramList.Add(new ParameterBase("L_thetaResolution", DataType.Double, 1, 1, 359, ParityType.None, true, null, false, false, null, 2));
                                paramList.Add(new ParameterBase("L_intersectionsThreshold", DataType.Int32, 50, 0, 10000, ParityType.None, true, null, false, false, null, 3));
                                paramList.Add(new ParameterBase("L_minLineLength", DataType.Int32, 10, 0, 10000, ParityType.None, true, null, false, false, null, 4));
                                paramList.Add(new ParameterBase("L_maxGapsBetweenLines", DataType.Int32, 10, 0, 10000, ParityType.None, true, null, false, false, null, 5));

                                paramList.Add(new ParameterBase("C_minRadius", DataType.Int32, 20, 0, 10000, ParityType.None, true, null, false, false, null, 6));
                                paramList.Add(new ParameterBase("C_maxRadius", DataType.Int32, 50, 0, 10000, ParityType.None, true, null, false, false, null, 7));
                                paramList.Add(new ParameterBase("C_minDistBetweenCircles", DataType.Int32, 40, 0, 10000, ParityType.None, true, null, false, false, null, 8));
                                // The bounds and default come from casting the Emgu HoughModes
                                // members to int, so they follow that enum's numeric values rather
                                // than literal numbers.
                                paramList.Add(new ParameterBase("C_detectionMode", DataType.Enum, (int)HoughModes.Gradient, (int)HoughModes.Gradient, (int)HoughModes.GradientAlt, ParityType.None, true, typeof(HoughModes), false, false, null, 9));
                                paramList.Add(new ParameterBase("C_resolution", DataType.Double, 2, 0, 10, ParityType.None, true, null, false, false, null, 10));
                                paramList.Add(new ParameterBase("C_cannyUpperThreshold", DataType.Int32, 100, 0, 500, ParityType.None, true, null, false, false, null, 11));
                                paramList.Add(new ParameterBase("C_centerThreshold", DataType.Double, 50, 0, 500, ParityType.None, true, null, false, false, null, 12));

                                // Output
                                paramList.Add(new ParameterBase("maxResultsAllowed", DataType.Int32, 50, 0, 1000, ParityType.None, true, null, false, false, null, 13));
                                break;
                            }
                        // Creates eight parameters numbered 0 to 7: a colour with no default or
                        // bounds, six offsets, and a MarkedEntity result.
                        case ProcessMethodType.HsvColorRange:
                            {
                                if (pmethod is not null) // Exists already
                                {
                                    break;
                                }

                                // A Color parameter passes null for its default, minimum and
                                // maximum.
                                paramList.Add(new ParameterBase("expected_color", DataType.Color, null, null, null, ParityType.None, true, null, false, false, null, 0));
                                // Hue offsets are bounded 0 to 180, while the saturation and value
                                // offsets below are bounded 0 to 100.
                                paramList.Add(new ParameterBase("hueLowerOffset", DataType.UInt32, 10, 0, 180, ParityType.None, true, null, false, false, null, 1));
                                paramList.Add(new ParameterBase("hueUpperOffset", DataType.UInt32, 10, 0, 180, ParityType.None, true, null, false, false, null, 2));
                                paramList.Add(new ParameterBase("saturationLowerOffset", DataType.UInt32, 10, 0, 100, ParityType.None, true, null, false, false, null, 3));
                                paramList.Add(new ParameterBase("saturationUpperOffset", DataType.UInt32, 5, 0, 100, ParityType.None, true, null, false, false, null, 4));
                                paramList.Add(new ParameterBase("valueLowerOffset", DataType.UInt32, 50, 0, 100, ParityType.None, true, null, false, false, null, 5));
                                paramList.Add(new ParameterBase("valueUpperOffset", DataType.UInt32, 5, 0, 100, ParityType.None, true, null, false, false, null, 6));
                                // The MarkedEntity result defaults to -1, which is also its lower
                                // bound; the upper bound is 10000. AngleExtractor declares the
                                // same Result parameter.
                                paramList.Add(new ParameterBase("Result", DataType.MarkedEntity, -1, -1, 10000, ParityType.None, true, null, false, false, null, 7));
                                break;
                            }
                        // Creates four parameters: the kernel size and Canny thresholds numbered 0
                        // to 2, followed by the isPreprocessed flag as 3.
                        case ProcessMethodType.CannyDetection:
                            {
                                if (pmethod is not null) // Exists already
                                {
                                    break;
                                }

                                // kernelSize is 3 to 7 with default 3 and flagged ParityType.Odd,
                                // the same definition used by BlobDetection and
                                // BlobTemplateMatching.
                                paramList.Add(new ParameterBase("kernelSize", DataType.Int32, 3, 3, 7, ParityType.Odd, true, null, false, false, null, 0));
                                paramList.Add(new ParameterBase("cannyLowerThreshold", DataType.Int32, 50, 0, 500, ParityType.None, true, null, false, false, null, 1));
                                paramList.Add(new ParameterBase("cannyUpperThreshold", DataType.Int32, 100, 0, 500, ParityType.None, true, null, false, false, null, 2));

                                // Image display
                                paramList.Add(new ParameterBase("isPreprocessed", DataType.Bit, false, null, null, ParityType.None, true, null, false, false, null, 3));
                                break;
                            }
                        case ProcessMethodType.Histogram:
                            {
                                // Histogram is the only process method whose stored rows are
                                // checked. A method whose parameter count is not 3 is treated as
                                // an old layout, and it is created again with the current parameters.
                                if (pmethod is null)
                                {
                                    // Min and Max are UInt32 bounded 0 to 255 with defaults 50 and
                                    // 200, and "Use Background" defaults to true.
                                    paramList.Add(new ParameterBase("Min", DataType.UInt32, 50, 0, 255, ParityType.None, true, null, false, false, null, 0));
                                    paramList.Add(new ParameterBase("Max", DataType.UInt32, 200, 0, 255, ParityType.None, true, null, false, false, null, 1));
                                    paramList.Add(new ParameterBase("Use Background", DataType.Bit, true, null, null, ParityType.None, true, null, false, false, null, 2));
                                }
                                else if (pmethod.ProcessParameters.Count != 3)
                                {
                                    // The stored Histogram method and its parameters are marked
                                    // for deletion. They are removed by the SaveChanges at the end,
                                    // and the method is created again below.
                                    vds.ProcessParameters.RemoveRange(pmethod.ProcessParameters);
                                    vds.ProcessMethods.Remove(pmethod);

                                    // Builds the same three parameters as the not-found branch. A
                                    // rebuilt Histogram therefore ends with exactly three
                                    // parameters and passes the count check on the next run.
                                    paramList.Add(new ParameterBase("Min", DataType.UInt32, 50, 0, 255, ParityType.None, true, null, false, false, null, 0));
                                    paramList.Add(new ParameterBase("Max", DataType.UInt32, 200, 0, 255, ParityType.None, true, null, false, false, null, 1));
                                    paramList.Add(new ParameterBase("Use Background", DataType.Bit, true, null, null, ParityType.None, true, null, false, false, null, 2));
                                }

                                break;
                            }
                        // Creates three parameters. rowsExpected and colsExpected both default to
                        // 3, which is also their minimum, and their maximum is byte.MaxValue.
                        case ProcessMethodType.WarpedGrid:
                            {
                                if (pmethod is not null) // Exists already
                                {
                                    break;
                                }

                                paramList.Add(new ParameterBase("rowsExpected", DataType.Int32, 3, 3, byte.MaxValue, ParityType.None, true, null, false, false, null, 0));
                                paramList.Add(new ParameterBase("colsExpected", DataType.Int32, 3, 3, byte.MaxValue, ParityType.None, true, null, false, false, null, 1));
                                paramList.Add(new ParameterBase("circleRadius", DataType.Int32, 2, 1, byte.MaxValue, ParityType.None, true, null, false, false, null, 2));
                                
                                break;
                            }
                        // Creates five parameters numbered 0 to 4. The two enums are bound to the
                        // Emgu OcrEngineMode and OcrLanguage types.
                        case ProcessMethodType.OCR:
                            {
                                if (pmethod is not null) // Exists already
                                {
                                    break;
                                }
                                
                                // The bounds byte.MinValue and byte.MaxValue give 0 to 255, with a
                                // default of 1.
                                paramList.Add(new ParameterBase("EngineMode", DataType.Enum, 1, byte.MinValue, byte.MaxValue, ParityType.None, true, typeof(OcrEngineMode), false, false, null, 0));
                                // The only String parameter in this pass. Its default is "Hello
                                // World", its bounds are null, and it is one of the few parameters
                                // with WholeNumber parity and the ninth argument set to true.
                                paramList.Add(new ParameterBase("ExpectedText", DataType.String, "Hello World", null, null, ParityType.WholeNumber, true, null, true, false, null, 1));
                                paramList.Add(new ParameterBase("Language", DataType.Enum, 0, byte.MinValue, byte.MaxValue, ParityType.None, true, typeof(OcrLanguage), false, false, null, 2));
                                paramList.Add(new ParameterBase("RemoveSpaces", DataType.Bit, false, null, null, ParityType.None, true, null, false, false, null, 3));
                                paramList.Add(new ParameterBase("UseRegex", DataType.Bit, false, null, null, ParityType.None, true, null, false, false, null, 4));
                                break;
                            }
                        // Creates nine parameters numbered 0 to 8. The line settings use the same
                        // names and bounds as HoughLineCircle, but their defaults are 95, 50 and
                        // 65 instead of 50, 10 and 10.
                        case ProcessMethodType.AngleExtractor:
                            {
                                if (pmethod is not null) // Exists already
                                {
                                    break;
                                }

                                paramList.Add(new ParameterBase("L_rhoResolution", DataType.Double, 1, 1, 10000, ParityType.None, true, null, false, false, null, 0));
                                paramList.Add(new ParameterBase("L_thetaResolution", DataType.Double, 1, 1, 359, ParityType.None, true, null, false, false, null, 1));
                                paramList.Add(new ParameterBase("L_intersectionsThreshold", DataType.Int32, 95, 0, 10000, ParityType.None, true, null, false, false, null, 2));
                                paramList.Add(new ParameterBase("L_minLineLength", DataType.Int32, 50, 0, 10000, ParityType.None, true, null, false, false, null, 3));
                                paramList.Add(new ParameterBase("L_maxGapsBetweenLines", DataType.Int32, 65, 0, 10000, ParityType.None, true, null, false, false, null, 4));

                                // Output
                                paramList.Add(new ParameterBase("Result", DataType.MarkedEntity, -1, -1, 10000, ParityType.None, true, null, false, false, null, 5));
                                paramList.Add(new ParameterBase("DisplayLines", DataType.Bit, false, null, null, ParityType.None, true, null, false, false, null, 6));
                                // MinAngle and MaxAngle are doubles from -360 to 360 with default
                                // 0. Like MinCount and MaxCount, they differ only in parity and
                                // number.
                                paramList.Add(new ParameterBase("MinAngle", DataType.Double, 0, -360, 360, ParityType.WholeNumber, true, null, true, false, null, 7));
                                paramList.Add(new ParameterBase("MaxAngle", DataType.Double, 0, -360, 360, ParityType.Wildcard, true, null, true, false, null, 8));
                                break;
                            }
                        // Creates nine parameters numbered 0 to 8. It combines the
                        // template-matching pair with blob and Canny settings, adds an
                        // AngleCompensation flag, and ends with MinBlobArea from 0 to
                        // int.MaxValue.
                        case ProcessMethodType.BlobTemplateMatching:
                            {
                                if (pmethod is not null) // Exists already
                                {
                                    break;
                                }

                                paramList.Add(new ParameterBase("Type", DataType.Enum, 2, 0, 2, ParityType.None, true, typeof(TemplateMatchNormedType), false, false, null, 0));
                                paramList.Add(new ParameterBase("Percentage", DataType.Double, 80d, 0d, 100d, ParityType.WholeNumber, true, null, true, false, null, 1));
                                paramList.Add(new ParameterBase("AngleCompensation", DataType.Bit, false, null, null, ParityType.None, true, null, false, false, null, 2));
                                paramList.Add(new ParameterBase("isPreprocessed", DataType.Bit, false, null, null, ParityType.None, true, null, false, false, null, 3));
                                paramList.Add(new ParameterBase("maxBlobsAllowed", DataType.Int32, 50, 0, 5000, ParityType.None, true, null, false, false, null, 4));
                                paramList.Add(new ParameterBase("kernelSize", DataType.Int32, 3, 3, 7, ParityType.Odd, true, null, false, false, null, 5));
                                paramList.Add(new ParameterBase("cannyLowerThreshold", DataType.Int32, 50, 0, 500, ParityType.None, true, null, false, false, null, 6));
                                paramList.Add(new ParameterBase("cannyUpperThreshold", DataType.Int32, 100, 0, 500, ParityType.None, true, null, false, false, null, 7));
                                paramList.Add(new ParameterBase("MinBlobArea", DataType.Int32, 0, 0, int.MaxValue, ParityType.None, true, null, false, false, null, 8));
                                break;
                            }
                        // Creates eight parameters numbered 0 to 7: a kernel size, two Canny
                        // thresholds, and the five L_ line settings with AngleExtractor's
                        // defaults.
                        case ProcessMethodType.CornerDetection:
                            {
                                if (pmethod is not null) // Exists already
                                {
                                    break;
                                }

                                // kernelSize is UInt32 here, while BlobDetection and
                                // CannyDetection use Int32 with the same 3 to 7 bounds.
                                paramList.Add(new ParameterBase("kernelSize", DataType.UInt32, 3, 3, 7, ParityType.Odd, true, null, false, false, null, 0));
                                paramList.Add(new ParameterBase("cannyLowThresh", DataType.UInt32, 50, byte.MinValue, byte.MaxValue, ParityType.None, true, null, false, false, null, 1));
                                paramList.Add(new ParameterBase("cannyUpThresh", DataType.UInt32, 100, byte.MinValue, byte.MaxValue, ParityType.None, true, null, false, false, null, 2));
                                paramList.Add(new ParameterBase("L_rhoResolution", DataType.Double, 1, 1, 10000, ParityType.None, true, null, false, false, null, 3));
                                paramList.Add(new ParameterBase("L_thetaResolution", DataType.Double, 1, 1, 359, ParityType.None, true, null, false, false, null, 4));
                                paramList.Add(new ParameterBase("L_intersectionsThreshold", DataType.Int32, 95, 0, 10000, ParityType.None, true, null, false, false, null, 5));
                                paramList.Add(new ParameterBase("L_minLineLength", DataType.Int32, 50, 0, 10000, ParityType.None, true, null, false, false, null, 6));
                                paramList.Add(new ParameterBase("L_maxGapsBetweenLines", DataType.Int32, 65, 0, 10000, ParityType.None, true, null, false, false, null, 7));
                                break;
                            }
                    }

                    // Existing methods leave the list empty, so only missing method types, and a
                    // Histogram method of an old layout, are created.
                    if (paramList.Count > 0)
                    {
                        // Receives the same shared list instance that the next pass clears at its
                        // start.
                        vds.CreateProcessMethod((ProcessMethodType)(byte)i, paramList);
                    }

                }

                // Writes every method created in the loop, and any Histogram removal, in one call.
                // If it throws, the caller's catch drops the exception and these tracked changes
                // go with the disposed service.
                vds.SaveChanges();
            }
        }

        /// <summary>
        /// Updates the current preprocess methods, to accommodate to newly added preprocesses.
        /// </summary>
        private static void UpdatePreprocessMethods()
        {
            // For every value of the PreProcessMethod enum, creates the method if it is missing.
            // For a few types it also appends parameters to an existing method and then backfills
            // values into every preprocess that uses that method.
            using (var vds = new VDatabaseService())
            {
                // Reads all stored preprocess methods once. The lookups below run in memory, and
                // each enum value is visited only once, so methods created during this loop never
                // need to be found again.
                List<PreprocessMethod> preprocesses = vds.PreprocessMethods.ToList();

                // Enum.GetValues yields each defined member. A member with no case below hits the
                // default branch and is skipped entirely.
                foreach (var preprocessType in Enum.GetValues(typeof(PreProcessMethod)).Cast<PreProcessMethod>())
                {
                    // Unlike the process pass, a fresh list is created for each type. This matters
                    // because CreatePreprocessParameters is only called after the switch.
                    List<ParameterBase> paramList = new();
                    // Compares the stored Type with the enum member's integer value. If two rows
                    // share a type, the first one in the loaded list is used.
                    PreprocessMethod? pmethod = preprocesses.FirstOrDefault(x => x.Type == (int)preprocessType);
                    if (pmethod is not null)
                    {
                        // Loads the stored parameters. The BitwiseOperation, RelationalOperation
                        // and MathOperation cases count and search them, and UpdateDefaultValues
                        // looks up Red among them.
                        vds.Entry(pmethod).Collection(e => e.PreprocessParameters).Load();
                    }

                    // Each case can end in one of three ways. A break with an empty list creates
                    // only the method row, and only when it is missing. A break with a filled list
                    // adds those parameters. A continue skips everything after the switch.
                    switch (preprocessType)
                    {
                        // One enum parameter, ep_plane, bound to BackplaneType with bounds 0 to
                        // 255.
                        case PreProcessMethod.Equalize:
                            {
                                // Same rule as the process pass: an existing method keeps its
                                // stored parameters untouched.
                                if (pmethod is not null) break;

                                paramList.AddRange(new[]
                                {
                                    new ParameterBase("ep_plane", DataType.Enum, 0, byte.MinValue, byte.MaxValue, ParityType.None, true, typeof(BackplaneType), false, false, null, 0),
                                });
                                break;
                            }
                        // Two parameters: threshold is 0 to 255 with default 128, and invert
                        // defaults to false.
                        case PreProcessMethod.Threshold:
                        {
                            if (pmethod is not null) break;

                            paramList.AddRange(new[]
                            {
                                new ParameterBase("threshold", DataType.UInt32, 128, 0, byte.MaxValue, ParityType.None, true, null, false, false, null, 0),
                                new ParameterBase("invert", DataType.Bit, false, null, null, ParityType.None, true, null, false, false, null, 1),
                            });
                            break;
                        }
                        // brightness is -255 to 255 with default 0, and contrast and gamma are 0.1
                        // to 20 with default 1. BrightnessContrastGamma declares an identical
                        // list.
                        case PreProcessMethod.BrightnessContrast:
                        {
                            if (pmethod is not null) break;

                            paramList.AddRange(new[]
                            {
                                new ParameterBase("brightness", DataType.Int32, 0, -255, 255, ParityType.None, true, null, false, false, null, 0),
                                new ParameterBase("contrast", DataType.Double, 1d, 0.1, 20d, ParityType.None, true, null, false, false, null, 1),
                                new ParameterBase("gamma", DataType.Double, 1d, 0.1, 20d, ParityType.None, true, null, false, false, null, 2)
                            });
                            break;
                        }
                        case PreProcessMethod.BrightnessContrastGamma:
                        {
                            if (pmethod is not null) break;

                            paramList.AddRange(new[]
                            {
                                new ParameterBase("brightness", DataType.Int32, 0, -255, 255, ParityType.None, true, null, false, false, null, 0),
                                new ParameterBase("contrast", DataType.Double, 1d, 0.1, 20d, ParityType.None, true, null, false, false, null, 1),
                                new ParameterBase("gamma", DataType.Double, 1d, 0.1, 20d, ParityType.None, true, null, false, false, null, 2)
                            });
                            break;
                        }
                        // Nine parameters numbered 0 to 8, one brightness, contrast and gamma
                        // triple per colour channel, each with the same bounds as the
                        // single-channel version. BrightnessContrastColor declares the identical
                        // list.
                        case PreProcessMethod.BrightnessContrastGammaColor:
                        {
                            if (pmethod is not null) break;

                            paramList.AddRange(new[]
                            {
                                new ParameterBase("redBrightness", DataType.Int32, 0, -255, 255, ParityType.None, true, null, false, false, null, 0),
                                new ParameterBase("redContrast", DataType.Double, 1d, 0.1, 20d, ParityType.None, true, null, false, false, null, 1),
                                new ParameterBase("redGamma", DataType.Double, 1d, 0.1, 20d, ParityType.None, true, null, false, false, null, 2),
                                new ParameterBase("greenBrightness", DataType.Int32, 0, -255, 255, ParityType.None, true, null, false, false, null, 3),
                                new ParameterBase("greenContrast", DataType.Double, 1d, 0.1, 20d, ParityType.None, true, null, false, false, null, 4),
                                new ParameterBase("greenGamma", DataType.Double, 1d, 0.1, 20d, ParityType.None, true, null, false, false, null, 5),
                                new ParameterBase("blueBrightness", DataType.Int32, 0, -255, 255, ParityType.None, true, null, false, false, null, 6),
                                new ParameterBase("blueContrast", DataType.Double, 1d, 0.1, 20d, ParityType.None, true, null, false, false, null, 7),
                                new ParameterBase("blueGamma", DataType.Double, 1d, 0.1, 20d, ParityType.None, true, null, false, false, null, 8)
                            });
                            break;
                        }
                        case PreProcessMethod.BrightnessContrastColor:
                        {
                            if (pmethod is not null) break;

                            paramList.AddRange(new[]
                            {
                                new ParameterBase("redBrightness", DataType.Int32, 0, -255, 255, ParityType.None, true, null, false, false, null, 0),
                                new ParameterBase("redContrast", DataType.Double, 1d, 0.1, 20d, ParityType.None, true, null, false, false, null, 1),
                                new ParameterBase("redGamma", DataType.Double, 1d, 0.1, 20d, ParityType.None, true, null, false, false, null, 2),
                                new ParameterBase("greenBrightness", DataType.Int32, 0, -255, 255, ParityType.None, true, null, false, false, null, 3),
                                new ParameterBase("greenContrast", DataType.Double, 1d, 0.1, 20d, ParityType.None, true, null, false, false, null, 4),
                                new ParameterBase("greenGamma", DataType.Double, 1d, 0.1, 20d, ParityType.None, true, null, false, false, null, 5),
                                new ParameterBase("blueBrightness", DataType.Int32, 0, -255, 255, ParityType.None, true, null, false, false, null, 6),
                                new ParameterBase("blueContrast", DataType.Double, 1d, 0.1, 20d, ParityType.None, true, null, false, false, null, 7),
                                new ParameterBase("blueGamma", DataType.Double, 1d, 0.1, 20d, ParityType.None, true, null, false, false, null, 8)
                            });
                            break;
                        }
                        // Five parameters. kernelSize and searchWindow are both flagged Odd, with
                        // defaults 3 and 21, and intensity is bound to BlurFilterIntensity with
                        // bounds 0 to 4.
                        case PreProcessMethod.MeanShift:
                        {
                            if (pmethod is not null) break;

                            paramList.AddRange(new[]
                            {
                                new ParameterBase("kernelSize", DataType.UInt32, 3, 3, 7, ParityType.Odd, true, null, false, false, null, 0),
                                new ParameterBase("intensity", DataType.Enum, 0, 0, 4, ParityType.None, true, typeof(BlurFilterIntensity), false, false, null, 1),
                                new ParameterBase("filterStrength", DataType.UInt32, 10, 3, 20, ParityType.None, true, null, false, false, null, 2),
                                new ParameterBase("searchWindow", DataType.UInt32, 21, 3, 30, ParityType.Odd, true, null, false, false, null, 3),
                                new ParameterBase("isGrayscale", DataType.Bit, false, null, null, ParityType.None, true, null, false, false, null, 4)
                            });
                            break;
                        }
                        // Three parameters. kernelSize here runs 1 to 7 with ParityType.None,
                        // while most other kernel sizes in this file run 3 to 7 flagged Odd.
                        case PreProcessMethod.MorphologicalOperation:
                        {
                            if (pmethod is not null) break;

                            paramList.AddRange(new[]
                            {
                                new ParameterBase("operation",  DataType.Enum, 0, 0, 4, ParityType.None, true, typeof(MorphologicalOperations), false, false, null, 0),
                                new ParameterBase("kernelSize", DataType.UInt32, 3, 1, 7, ParityType.None, true, null, false, false, null, 1),
                                new ParameterBase("iterations", DataType.UInt32, 1, 1, byte.MaxValue, ParityType.None, true, null, false, false, null, 2),
                            });
                            break;
                        }
                        // Creates the full six-parameter list for a new method. For a stored
                        // method with any other count, it appends four parameters numbered 2 to 5.
                        case PreProcessMethod.BitwiseOperation:
                        {
                            if (pmethod is null)
                            {
                                paramList.AddRange(new[]
                                {
                                    new ParameterBase("operation",  DataType.Enum, 0, 0, 6, ParityType.None, true, typeof(BitwiseOperation), false, false, null, 0),
                                    new ParameterBase("bitmap2", DataType.Bitmap, null, null, null, ParityType.None, true, null, false, false, null, 1),
                                    new ParameterBase("UsePixelValue",  DataType.Bit, false, null, null, ParityType.None, true, null, false, false, null, 2),
                                    new ParameterBase("Red",    DataType.UInt32, 0, byte.MinValue, byte.MaxValue, ParityType.None, true, null, false, false, null, 3),
                                    new ParameterBase("Green",  DataType.UInt32, 0, byte.MinValue, byte.MaxValue, ParityType.None, true, null, false, false, null, 4),
                                    new ParameterBase("Blue",   DataType.UInt32, 0, byte.MinValue, byte.MaxValue, ParityType.None, true, null, false, false, null, 5)
                                });
                                break;
                            }

                            // A count of 6 is the current layout, so nothing is added. For
                            // example, a stored method holding only operation and bitmap2 (2
                            // parameters) receives the four below and reaches 6.
                            if (pmethod.PreprocessParameters.Count == 6) break;

                            // These four are identical to the last four of the full list above, so
                            // an upgraded method ends with the same numbering as a new one.
                            paramList.AddRange(new[]
                            {
                                new ParameterBase("UsePixelValue",  DataType.Bit, false, null, null, ParityType.None, true, null, false, false, null, 2),
                                new ParameterBase("Red",    DataType.UInt32, 0, byte.MinValue, byte.MaxValue, ParityType.None, true, null, false, false, null, 3),
                                new ParameterBase("Green",  DataType.UInt32, 0, byte.MinValue, byte.MaxValue, ParityType.None, true, null, false, false, null, 4),
                                new ParameterBase("Blue",   DataType.UInt32, 0, byte.MinValue, byte.MaxValue, ParityType.None, true, null, false, false, null, 5)
                            });
                            break;
                        }
                        // For a new method, creates operation plus Red, Green and Blue. For a
                        // stored two-parameter method, converts its "value" parameter into Red and
                        // appends Green and Blue.
                        case PreProcessMethod.RelationalOperation:
                        {
                            // The operation enum is bound to ComparisonOperation with bounds 0 to
                            // 4, and each channel is UInt32 from 0 to 255.
                            if (pmethod is null)
                            {
                                paramList.AddRange(new[]
                                {
                                    new ParameterBase("operation",  DataType.Enum, 0, 0, 4, ParityType.None, true, typeof(ComparisonOperation), false, false, null, 0),
                                    new ParameterBase("Red",  DataType.UInt32, 0, byte.MinValue, byte.MaxValue, ParityType.None, true, null, false, false, null, 1),
                                    new ParameterBase("Green",  DataType.UInt32, 0, byte.MinValue, byte.MaxValue, ParityType.None, true, null, false, false, null, 2),
                                    new ParameterBase("Blue",   DataType.UInt32, 0, byte.MinValue, byte.MaxValue, ParityType.None, true, null, false, false, null, 3)
                                });
                                break;
                            }

                            // Update logic for previous vestigial 'value' param
                            if (pmethod.PreprocessParameters.Count != 2) break;

                            // The name comparison is exact and case-sensitive, since string.Equals
                            // with one argument is ordinal.
                            var pp = pmethod.PreprocessParameters.FirstOrDefault(pp => pp.Name.Equals("value"));
                            // This continue leaves the switch and moves to the next enum member.
                            // No parameters are added and the method stays at two parameters.
                            if (pp is null) continue;

                            // The renamed parameter takes number 1, the number Red has in a new
                            // method, so Green and Blue can follow as 2 and 3.
                            pp.Position = 1;
                            pp.Name = "Red";
                            // Sets the entry state to Modified so that SaveChanges writes the new
                            // name and number for this parameter row. UpdateDefaultValues later
                            // finds this tracked object under the name "Red".
                            vds.Entry(pp).State = EntityState.Modified;

                            // Only Green and Blue are created. Red already exists as the renamed
                            // parameter, so together with operation the method reaches the same
                            // four-parameter layout as a new one.
                            paramList.AddRange(new[]
                            {
                                new ParameterBase("Green",  DataType.UInt32, 0, byte.MinValue, byte.MaxValue, ParityType.None, true, null, false, false, null, 2),
                                new ParameterBase("Blue",   DataType.UInt32, 0, byte.MinValue, byte.MaxValue, ParityType.None, true, null, false, false, null, 3)
                            });
                            break;
                        }
                        // Follows the same steps as RelationalOperation, but the channels are
                        // Double and the operation enum is bound to MathOperation with bounds 0 to
                        // 14.
                        case PreProcessMethod.MathOperation:
                        {
                            if (pmethod is null)
                            {
                                paramList.AddRange(new[]
                                {
                                    new ParameterBase("operation",  DataType.Enum, 0, 0, 14, ParityType.None, true, typeof(MathOperation), false, false, null, 0),
                                    new ParameterBase("Red",  DataType.Double, 0d, byte.MinValue, byte.MaxValue, ParityType.None, true, null, false, false, null, 1),
                                    new ParameterBase("Green",  DataType.Double, 0d, byte.MinValue, byte.MaxValue, ParityType.None, true, null, false, false, null, 2),
                                    new ParameterBase("Blue",   DataType.Double, 0d, byte.MinValue, byte.MaxValue, ParityType.None, true, null, false, false, null, 3)
                                });
                                break;
                            }

                            // Only a stored method with exactly two parameters is migrated. Any
                            // other count, including an already migrated four, is left as it is.
                            if (pmethod.PreprocessParameters.Count != 2) break;

                            // Looks for the old parameter by the exact name "value". Without it,
                            // the continue below skips this type.
                            var pp = pmethod.PreprocessParameters.FirstOrDefault(pp => pp.Name.Equals("value"));
                            if (pp is null) continue;

                            pp.Position = 1;
                            pp.Name = "Red";
                            vds.Entry(pp).State = EntityState.Modified;

                            // Green and Blue are Double here, matching the Red definition used for
                            // a new MathOperation method.
                            paramList.AddRange(new[]
                            {
                                new ParameterBase("Green",  DataType.Double, 0d, byte.MinValue, byte.MaxValue, ParityType.None, true, null, false, false, null, 2),
                                new ParameterBase("Blue",   DataType.Double, 0d, byte.MinValue, byte.MaxValue, ParityType.None, true, null, false, false, null, 3)
                            });
                            break;
                        }
                        // Six parameters. isPreprocessed defaults to true here, unlike the
                        // process-method flags of the same name, and blobAreaLimit is bounded by
                        // short.MaxValue.
                        case PreProcessMethod.AdvancedMorphologicalOperation:
                        {
                            if (pmethod is not null) break;

                            paramList.AddRange(new[]
                            {
                                new ParameterBase("operation",  DataType.Enum, 0, 0, 4, ParityType.None, true, typeof(AdvancedMorphoOperation), false, false, null, 0),
                                new ParameterBase("isPreprocessed",  DataType.Bit, true, null, null, ParityType.None, true, null, false, false, null, 1),
                                new ParameterBase("kernelSize", DataType.UInt32, 3, 3, 7, ParityType.Odd, true, null, false, false, null, 2),
                                new ParameterBase("blobAreaLimit", DataType.Int32, 10, 0, short.MaxValue, ParityType.None, true, null, false, false, null, 3),
                                new ParameterBase("cannyLowThresh", DataType.UInt32, 50, byte.MinValue, byte.MaxValue, ParityType.None, true, null, false, false, null, 4),
                                new ParameterBase("cannyUpThresh", DataType.UInt32, 100, byte.MinValue, byte.MaxValue, ParityType.None, true, null, false, false, null, 5)
                            });
                            break;
                        }
                        // Five parameters. iterations may go down to 0 here, while
                        // MorphologicalOperation starts iterations at 1.
                        case PreProcessMethod.EdgeDetection:
                        {
                            if (pmethod is not null) break;

                            paramList.AddRange(new[]
                            {
                                new ParameterBase("operation",  DataType.Enum, 0, 0, 4, ParityType.None, true, typeof(EdgeDetectionOperation), false, false, null, 0),
                                new ParameterBase("kernelSize", DataType.UInt32, 3, 3, 7, ParityType.Odd, true, null, false, false, null, 1),
                                new ParameterBase("iterations", DataType.UInt32, 1, byte.MinValue, byte.MaxValue, ParityType.None, true, null, false, false, null, 2),
                                new ParameterBase("cannyLowThresh", DataType.UInt32, 50, byte.MinValue, byte.MaxValue, ParityType.None, true, null, false, false, null, 3),
                                new ParameterBase("cannyUpThresh", DataType.UInt32, 100, byte.MinValue, byte.MaxValue, ParityType.None, true, null, false, false, null, 4)
                            });
                            break;
                        }
                        // Four parameters: two flip flags, angleRotation from -360 to 360, and
                        // scale from 0.5 to 4 with default 1.
                        case PreProcessMethod.ImageGeometryChanges:
                        {
                            if (pmethod is not null) break;

                            paramList.AddRange(new[]
                            {
                                new ParameterBase("flipHorizontal",  DataType.Bit, false, null, null, ParityType.None, true, null, false, false, null, 0),
                                new ParameterBase("flipVertical",  DataType.Bit, false, null, null, ParityType.None, true, null, false, false, null, 1),
                                new ParameterBase("angleRotation",  DataType.Double, 0d, -360d, 360d, ParityType.None, true, null, false, false, null, 2),
                                new ParameterBase("scale",  DataType.Double, 1d, 0.5, 4d, ParityType.None, true, null, false, false, null, 3),
                            });
                            break;
                        }
                        // One Double parameter with both default and minimum 5 and maximum 6.
                        case PreProcessMethod.ConvertiboHistogramEqualization:
                        {
                            if (pmethod is not null) break;

                            paramList.AddRange(new[]
                            {
                                new ParameterBase("kernelCenterValue", DataType.Double, 5d, 5d, 6d, ParityType.None, true, null, false, false, null, 0)
                            });
                            break;
                        }
                        // One Bit parameter, isGrayscale, with default false.
                        case PreProcessMethod.Convert:
                        {
                            if (pmethod is not null) break;

                            paramList.AddRange(new[]
                            {
                                new ParameterBase("isGrayscale", DataType.Bit, false, null, null, ParityType.None, true, null, false, false, null, 0)
                            });
                            break;
                        }
                        // Seven parameters: lower and upper bounds for each of red, green and blue
                        // with defaults 128 and 200, followed by the InvertValues flag.
                        case PreProcessMethod.InRangeOperation:
                        {
                            if (pmethod is not null) break;

                            paramList.AddRange(new[]
                            {
                                new ParameterBase("RedLower", DataType.UInt32, 128, byte.MinValue, byte.MaxValue, ParityType.None, true, null, false, false, null, 0),
                                new ParameterBase("RedUpper", DataType.UInt32, 200, byte.MinValue, byte.MaxValue, ParityType.None, true, null, false, false, null, 1),
                                new ParameterBase("GreenLower", DataType.UInt32, 128, byte.MinValue, byte.MaxValue, ParityType.None, true, null, false, false, null, 2),
                                new ParameterBase("GreenUpper", DataType.UInt32, 200, byte.MinValue, byte.MaxValue, ParityType.None, true, null, false, false, null, 3),
                                new ParameterBase("BlueLower", DataType.UInt32, 128, byte.MinValue, byte.MaxValue, ParityType.None, true, null, false, false, null, 4),
                                new ParameterBase("BlueUpper", DataType.UInt32, 200, byte.MinValue, byte.MaxValue, ParityType.None, true, null, false, false, null, 5),
                                new ParameterBase("InvertValues",DataType.Bit, false, null, null, ParityType.None, true, null, false, false, null, 6)
                            });
                            break;
                        }
                        // Three parameters: one lower and one upper threshold with defaults 128
                        // and 200, plus InvertValues.
                        case PreProcessMethod.RgbThreshold:
                        {
                            if (pmethod is not null) break;

                            paramList.AddRange(new[]
                            {
                                new ParameterBase("LowerThreshold", DataType.UInt32, 128, byte.MinValue, byte.MaxValue, ParityType.None, true, null, false, false, null, 0),
                                new ParameterBase("UpperThreshold", DataType.UInt32, 200, byte.MinValue, byte.MaxValue, ParityType.None, true, null, false, false, null, 1),
                                new ParameterBase("InvertValues",DataType.Bit, false, null, null, ParityType.None, true, null, false, false, null, 2)
                            });
                            break;
                        }
                        // Breaks with an empty list. A missing EqualizeColor method is created
                        // with no parameters, and an existing one is left unchanged.
                        case PreProcessMethod.EqualizeColor:
                        {
                            break;
                        }
                        // Enum members without a case are skipped entirely, so no method row is
                        // created for them.
                        default:
                            continue;
                    }

                    // Captured before pmethod is reassigned below. It separates methods that
                    // existed before this pass, which need their preprocesses backfilled, from
                    // ones created just now.
                    bool existed = pmethod is not null;
                    if (!existed)
                    {
                        // After this line pmethod is never null, which is what
                        // CreatePreprocessParameters and the backfill below rely on.
                        pmethod = vds.CreatePreprocessMethod(preprocessType);
                    }

                    if (paramList.Count > 0)
                    {
                        // Returns the created parameter entities. Their Ids are used below to tell
                        // which parameters each preprocess still lacks.
                        var pparams = vds.CreatePreprocessParameters(pmethod, paramList);

                        // Runs only for methods that were already stored. Only those can have
                        // existing preprocesses that need values for the newly appended
                        // parameters.
                        if (existed)
                        {
                            // Give every preprocess using this method a value for each newly added parameter
                            foreach (var preprocess in pmethod.Preprocesses)
                            {
                                // Collects just the values created for this preprocess, so
                                // UpdateDefaultValues changes new values only and never overwrites
                                // existing ones.
                                List<PreprocessParamValue> addedPpvList = new();
                                foreach (var pparam in pparams)
                                {
                                    // Adds a value only when the preprocess has none for that
                                    // parameter id, so no preprocess gets two values for the same
                                    // parameter.
                                    if (!preprocess.PreprocessParamValues.Any(p => p.PreprocessParameterId == pparam.Id))
                                    {
                                        addedPpvList.Add(vds.AddPreprocessParamValue(preprocess, pparam));
                                    }
                                }

                                // Called once per preprocess, even when nothing was added. An
                                // empty list returns straight away.
                                UpdateDefaultValues(pmethod, preprocess, addedPpvList);
                            }
                        }
                    }
                }

                vds.SaveChanges();
            }
        }

        /// <summary>
        /// Operates on newly added preprocess parameter values according to the preprocess type
        /// </summary>
        /// <param name="pmethod">The preprocess method the values belong to</param>
        /// <param name="preprocess">The preprocess being updated</param>
        /// <param name="addedPpvList">List of values to update</param>
        private static void UpdateDefaultValues(PreprocessMethod pmethod, Preprocess preprocess, List<PreprocessParamValue> addedPpvList)
        {
            // RelationalOperation or MathOperation
            if (pmethod.Type != 8 && pmethod.Type != 9)
                return;

            // Returns when nothing was added. For example, if every preprocess already had values
            // for Green and Blue, the copy below is skipped.
            if (addedPpvList.Count == 0)
                return;

            // Maps a parameter name to the value it should receive. Only Green and Blue are keys,
            // so any other added value keeps what AddPreprocessParamValue gave it.
            Dictionary<string, string> defaultValues = new();
            // Expects a parameter named Red on the method. After the migration in
            // UpdatePreprocessMethods, this is the renamed former "value" parameter.
            var redPparam = pmethod.PreprocessParameters.FirstOrDefault(p => p.Name.Equals("Red"));
            // Takes this preprocess's own Red value, so each preprocess is seeded from its own
            // setting rather than from a shared default.
            var redValue = preprocess.PreprocessParamValues.FirstOrDefault(ppv => ppv.PreprocessParameterId.Equals(redPparam.Id));

            // Green and Blue both receive Red's stored string. A preprocess whose old "value" was
            // "120" ends with "120" on all three channels.
            defaultValues.Add("Green", redValue.Value);
            defaultValues.Add("Blue", redValue.Value);

            // Matches each added value to its default by the name of its PreprocessParameter. A
            // value whose parameter name has no key is left unchanged.
            foreach (var ppv in addedPpvList)
            {
                if (defaultValues.TryGetValue(ppv.PreprocessParameter.Name, out string value))
                {
                    // Changes the value in memory only. It is written by the SaveChanges at the
                    // end of UpdatePreprocessMethods, in the same call as the new parameters and
                    // the rename.
                    ppv.Value = value;
                }
            }
        }
    }
}
