/*
 * Pairs a model with the name it had before a change, both fixed at construction.
 */
namespace GALMEZA.Vision.Core.Models
{
    public class RenamedModel<T> where T : class
    {
        public T Model { get; }
        public string OldName { get; }
        public RenamedModel(T model, string oldName)
        {
            Model = model;
            OldName = oldName;
        }

    }
}
