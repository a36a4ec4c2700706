/*
 * Namespace named by `using SplitSpells;` in several scripts. Nothing lives in it.
 */
namespace SplitSpells
{
}
