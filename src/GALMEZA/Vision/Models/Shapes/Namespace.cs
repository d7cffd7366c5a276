// Placeholder: files of the first commit import this namespace, but nothing in it is used now,
// so it is declared here without types.
namespace GALMEZA.Vision.Models.Shapes;
