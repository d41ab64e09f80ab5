/*
 * Keyboard command provider for a Telerik grid that keeps the grid's default commands for every
 * key except Return, for which it returns none.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Telerik.Windows.Controls.GridView;

namespace ClinSchd.Modules.Ribbon.Schedule
{
    public class CustomKeyboardCommandProvider : DefaultKeyboardCommandProvider
    {
        private readonly GridViewDataControl _grid;

        public CustomKeyboardCommandProvider(GridViewDataControl grid)
            : base(grid)
        {
            this._grid = grid;
        }

        public override IEnumerable<ICommand> ProvideCommandsForKey(Key key)
        {
            // Copied into a list so the Return case can empty it.
            List<ICommand> commands = new List<ICommand>(base.ProvideCommandsForKey(key));
            if (key == Key.Return)
            {
                commands.Clear();
            }
            return commands;
        }
    }
}
