/*
 * Moves a preprocessing step one place up or down within its process by swapping Position values
 * with the neighbouring step. The step must belong to a process that has a preprocess list, while
 * the neighbour is looked up in the separate collection passed in. The returned pair holds the old
 * and new positions. It is null when the move would go outside 0 to the highest position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB;

namespace GALMEZA.Vision.Core.Utilities
{
    public static class PreprocessUtilities
    {
        public static Tuple<int, int> MovePreprocess(Preprocess preprocToMove,IEnumerable<Preprocess> preprocessingCol, MoveDirection direction)
        {
            if (preprocToMove == null)
                throw new ArgumentNullException(nameof(preprocToMove));

            if (preprocessingCol == null)
                throw new ArgumentNullException(nameof(preprocessingCol));

            if (preprocToMove.Process == null)
                throw new InvalidOperationException("process is null");

            Vprocess process = preprocToMove.Process;
            if (process.Preprocesses == null)
                throw new InvalidOperationException($"process {process.Name} does not contain any preProcesses");

            // For a direction other than Up or Down, the target stays equal to the current
            // position, so the swap below leaves every position unchanged.
            int newPrepSequence = preprocToMove.Position;
            int minPrepSequence = 0;
            // The upper limit comes from the process's own list, which throws here if empty, while
            // the sibling comes from preprocessingCol.
            int maxPrepSequence = process.Preprocesses.Max(x => x.Position);

            switch (direction)
            {
                case MoveDirection.Up:
                {
                    newPrepSequence = preprocToMove.Position - 1;
                    if (newPrepSequence < minPrepSequence)
                        return null;

                    break;
                }

                case MoveDirection.Down:
                {
                    newPrepSequence = preprocToMove.Position + 1;
                    if (newPrepSequence > maxPrepSequence)
                        return null;

                    break;
                }
            }

            // Example: moving the step at position 2 down looks for position 3. That step becomes
            // 2, the moved step becomes 3, and (2, 3) is returned.
            Preprocess? sibling = preprocessingCol.FirstOrDefault(s => s.Position == newPrepSequence);

            if(sibling is null)
                throw new InvalidOperationException($"Cannot proceed with move operation, could not find the sibling with pos: {preprocToMove.Position}");


            Tuple<int, int>? result = new Tuple<int, int>(preprocToMove.Position, newPrepSequence);

            sibling.Position = preprocToMove.Position;
            preprocToMove.Position = newPrepSequence;

            return result;
        }

    }
}
