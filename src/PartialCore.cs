/*
 * Namespace named by `using PartialCore;` in several scripts. Nothing lives in it.
 */
namespace PartialCore
{
}
