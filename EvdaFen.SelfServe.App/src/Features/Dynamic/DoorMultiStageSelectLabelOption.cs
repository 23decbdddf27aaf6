/*
 * Door select option that adds a group header string, which the locker search view model groups
 * doors by.
 */
using EvdaFen.SelfServe.App.Controls;
using EvdaFen.SelfServe.App.Core.Menus;

namespace EvdaFen.SelfServe.App.Features.Dynamic {
    public class DoorMultiStageSelectLabelOption: MultiStageSelectLabelOption {
        public string GroupHeader { get; set; }

        public DoorMultiStageSelectLabelOption() { }
    }
}
