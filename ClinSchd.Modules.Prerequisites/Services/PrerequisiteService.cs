/*
 * Binds the given object as the view's DataContext, optionally runs a callback on close, then
 * shows the view modally.
 */
using System;
using ClinSchd.Modules.Prerequisites.Prerequisites;
using Microsoft.Practices.Composite.Presentation.Regions;




namespace ClinSchd.Modules.Prerequisites.Services
{
    public class PrerequisiteService : IPrerequisitesService
    {
		
		public void ShowDialog<PreRequisitePresentatonModel>(IPrerequisitesView view, PreRequisitePresentatonModel viewModel, Action onDialogClose)
        {
            view.DataContext = viewModel;
            // Hooked first because ShowDialog returns only after the window has closed.
            if (onDialogClose != null) 
                view.Closed += (sender, e) => onDialogClose();
            
            view.ShowDialog();
		}

       }
}
