using System;
using System.Collections.Generic;

namespace GooDocsOrganizer
{
    /// <summary>
    /// The live view model of each type: every view model registers itself as it is created, so
    /// the newest one of a type is the one given.
    /// </summary>
    public static class ViewModelsHolder
    {
        static readonly Dictionary<Type, object> viewModels = new Dictionary<Type, object>();

        public static void Register(object viewModel)
        {
            viewModels[viewModel.GetType()] = viewModel;
        }

        /// <summary>
        /// Null while no view model of T has been created.
        /// </summary>
        public static T Get<T>() where T : class
        {
            viewModels.TryGetValue(typeof(T), out object viewModel);
            return viewModel as T;
        }
    }
}
