using EvdaFen.AppLockAccess;


namespace EvdaFen.SelfServe.App.Core.Menus
{
    /// <summary>
    /// This class can have multiple states - not selected, in progress, selected and error
    /// </summary>
    public class MultiStageSelectLabelOption : SelectItemOption
    {
        #region AppLockExtensions

        /// <summary>
        /// Holds the lock this list item stands for, so a selection can be tied back to a door.
        /// </summary>
        public AppLockModel AppLock { get; set; }

        #endregion

        private SelectionStage _stage;
        public SelectionStage Stage
        {
            get => _stage;
            set
            {
                // Image is computed from the stage, so a change notice for it is raised only when
                // the stage really changes.
                if (SetProperty(ref _stage, value))
                {
                    OnPropertyChanged("Image");
                }
            }
        }

        public string Image
        {
            get
            {
                // Any stage not listed here, such as an error stage, falls through to an empty
                // image name.
                switch (_stage)
                {
                    case SelectionStage.UnSelected:
                        return "notselected_action";
                    case SelectionStage.InProgress:
                        return "selected_action_in_progress";
                    case SelectionStage.Selected:
                        return "selected_action";
                }

                return "";
            }
        }

        /// <summary>
        /// Let the item know that selection is in progress
        /// </summary>
        public void SelectionInProgress()
        {
            Stage = SelectionStage.InProgress;
        }

        public void ClearDetail()
        {
            Detail = string.Empty;
        }

        public void UpdateDetail(string message)
        {
            Detail = message;
        }

        /// <summary>
        /// Let the item know that selection was completed
        /// </summary>
        public void SelectionComplete()
        {
            Stage = SelectionStage.Selected;
        }

        /// <summary>
        /// Have it go back to original state
        /// </summary>
        public void UnSelect()
        {
            Stage = SelectionStage.UnSelected;
        }
    }
}
