// Files of this library import GALMEZA.MVVM.Helpers.DataInput but use none of its members; the namespace is declared
// here so that those using directives resolve.
namespace GALMEZA.MVVM.Helpers.DataInput;
