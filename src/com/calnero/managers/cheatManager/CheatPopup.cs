/*
 * Builds the cheat menu once at Start. For each cheat the manager creates, it calls Prepare and
 * adds a row with the type name as its label, one view per argument and an Apply button. Each
 * editable view registers a read closure in _reads; pressing any Apply runs all of them, copying
 * view state back into the arguments, and then calls that row's ApplyCheat. Text and Read convert
 * between number arguments and field text with the invariant culture.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace com.calnero.managers.cheatManager
{
    /// <summary>
    /// The cheat menu: a row per cheat with its arguments as fields, toggles, dropdowns and buttons,
    /// and its apply button, which reads the fields back into the arguments and applies the cheat.
    /// </summary>
    public class CheatPopup : BasePopup
    {
        [Inject] private CheatManager _cheatManager;
        [Inject] private DiContainer _container;

        public Transform cheatRoot;
        public GameObject rowPrefab;
        public Text labelPrefab;
        public InputField fieldPrefab;
        public Toggle togglePrefab;
        public Dropdown dropdownPrefab;
        public Button buttonPrefab;

        /// <summary>
        /// Shared by all rows, so an Apply copies back the views of every cheat, not only its own
        /// row.
        /// </summary>
        private readonly List<System.Action> _reads = new List<System.Action>();

        private void Start()
        {
            foreach (BaseCheat cheat in _cheatManager.CreateCheats(_container))
            {
                // Must run before the row is built, as the arguments it sets are what the loop
                // turns into views.
                cheat.Prepare();
                GameObject row = Instantiate(rowPrefab, cheatRoot);
                row.name = cheat.GetType().Name;
                Instantiate(labelPrefab, row.transform).text = row.name;
                foreach (CheatArgumentBase argument in cheat.Arguments)
                {
                    AddArgument(row.transform, argument);
                }

                Button apply = Instantiate(buttonPrefab, row.transform);
                apply.name = "Apply";
                apply.GetComponentInChildren<Text>().text = "Apply";
                BaseCheat applied = cheat;
                apply.onClick.AddListener(() =>
                {
                    // Reads come first so ApplyCheat sees what the player typed rather than the
                    // values Prepare set.
                    _reads.ForEach(read => read());
                    applied.ApplyCheat();
                });
            }
        }

        private void AddArgument(Transform row, CheatArgumentBase argument)
        {
            // Any argument that is not a button, bool or dropdown gets a text field, so a kind
            // Text and Read don't handle shows empty and is never written back.
            if (argument is CheatArgumentButton)
            {
                CheatArgumentButton button = argument as CheatArgumentButton;
                Button view = Instantiate(buttonPrefab, row);
                view.name = button.Key;
                view.GetComponentInChildren<Text>().text = button.Key;
                // Buttons add no read: a click calls the callback at once, with no field read back
                // first.
                view.onClick.AddListener(() => button.Callback());
            }
            else if (argument is CheatArgumentBool)
            {
                CheatArgumentBool flag = argument as CheatArgumentBool;
                Toggle view = Instantiate(togglePrefab, row);
                view.name = flag.Key;
                view.isOn = flag.Value;
                _reads.Add(() => flag.Value = view.isOn);
            }
            else if (argument is CheatArgumentDropdown)
            {
                CheatArgumentDropdown choice = argument as CheatArgumentDropdown;
                Dropdown view = Instantiate(dropdownPrefab, row);
                view.name = choice.Key;
                view.options = choice.Options.ConvertAll(option => new Dropdown.OptionData(option));
                // Selected is used as an option index, the same as Dropdown.value.
                view.value = choice.Selected;
                _reads.Add(() => choice.Selected = view.value);
            }
            else
            {
                InputField view = Instantiate(fieldPrefab, row);
                view.name = argument.Key;
                view.text = Text(argument);
                _reads.Add(() => Read(argument, view.text));
            }
        }

        /// <summary>
        /// Invariant culture matches Read's parsing, so 1.5 shows as "1.5" in any locale; a null
        /// number shows as an empty field.
        /// </summary>
        private static string Text(CheatArgumentBase argument)
        {
            if (argument is CheatArgumentInt)
            {
                return (argument as CheatArgumentInt).Value?.ToString(CultureInfo.InvariantCulture) ?? "";
            }
            else if (argument is CheatArgumentFloat)
            {
                return (argument as CheatArgumentFloat).Value?.ToString(CultureInfo.InvariantCulture) ?? "";
            }
            else if (argument is CheatArgumentString)
            {
                return (argument as CheatArgumentString).Value ?? "";
            }

            return "";
        }

        /// <summary>
        /// A number field that does not read as a number gives no value.
        /// </summary>
        private static void Read(CheatArgumentBase argument, string text)
        {
            // An int field of "12" gives 12, while "1.5" or "" gives null since
            // NumberStyles.Integer takes no decimal point; a float field of "1e3" gives 1000.
            if (argument is CheatArgumentInt)
            {
                (argument as CheatArgumentInt).Value = int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : (int?) null;
            }
            else if (argument is CheatArgumentFloat)
            {
                (argument as CheatArgumentFloat).Value = float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : (float?) null;
            }
            else if (argument is CheatArgumentString)
            {
                (argument as CheatArgumentString).Value = text;
            }
        }
    }
}
