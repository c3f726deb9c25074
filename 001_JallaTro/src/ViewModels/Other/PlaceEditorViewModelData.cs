/*
 * Carries the kind of saved place being edited and an optional callback that PlaceEditorViewModel
 * invokes with the chosen geocoding item after saving.
 */
using JallaTro.Service;
using System;

namespace JallaTro.ViewModels.Other
{
    public class PlaceEditorViewModelData
    {
        public SavedLocationListItemType Type { get; set; }
        public Action<IGeoCodingItem> OnEditFinish { get; set; }

        public PlaceEditorViewModelData(SavedLocationListItemType type , Action<IGeoCodingItem> onEditFinish = null)
        {
            Type = type;
            OnEditFinish = onEditFinish;
        }
    }
}
