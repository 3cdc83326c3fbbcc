// Helpers shared between the scripts that import this namespace; none is used yet.
namespace ObnoNo.SharedFunctions
{
}
