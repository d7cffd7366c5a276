// Files of this library import GALMEZA.CommonModels.Extensions but use none of its members; the namespace is declared
// here so that those using directives resolve.
namespace GALMEZA.CommonModels.Extensions;
