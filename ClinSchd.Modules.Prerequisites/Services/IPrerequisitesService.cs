/*
 * Contract for showing a view modally with a given data context and an optional close callback.
 */
using ClinSchd.Modules.Prerequisites.Prerequisites;

using System;



namespace ClinSchd.Modules.Prerequisites.Services
{
    public interface IPrerequisitesService
    {
	
        void ShowDialog<PreRequisitePresentatonModel>(IPrerequisitesView view, PreRequisitePresentatonModel viewModel, Action onDialogClose);
		
    }
}
