/*
 * Chooses one of the assigned units by language and passes it to the subclass's Execute, which
 * decides how to apply it.
 */
using System.Linq;
using UnityEngine;

namespace Assets.ZenraNo
{
    [ExecuteInEditMode]
    public abstract class LocalizationBase<UNIT> : MonoBehaviour where UNIT : Object
    {
        public UNIT[] units;

        public void Execute(string language)
        {
            // Takes the first unit whose name ends with the language, ignoring case, so it is null
            // when none matches.
            var unit = units.Where(u => u.name.EndsWith(language, System.StringComparison.OrdinalIgnoreCase)).FirstOrDefault();

            Execute(unit);
        }

        public abstract void Execute(UNIT unit);
    }
}
