/*
 * Exposes one news item for display and turns its publication date into a French relative-time
 * label. Every property returns empty text, null or an empty list when no model is set.
 */
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Discovery.ViewModels.ViewModel.Interface;
using ZalnoMex.Blazor.MVVM;
using System;
using System.Collections.Generic;

namespace Discovery.ViewModels.ViewModel
{
    public class NewsViewModel : ViewModelBase<NewsModel>, INewsViewModel
    {
        public string Category => Model?.Category;

        public string PublicationDateDisplay
        {
            get
            {
                if (Model is null) return string.Empty;

                TimeSpan delta = DateTime.Now - Model.PublicationDate;
                string prefix = "Il y a";
                int value;
                string unit;

                // The unit is the largest one that fits, rounded down. For example, 90 minutes
                // gives TotalHours 1.5, which fails the first test and passes the second, so the
                // label reads "Il y a 1 heure". Values of 0 or 1 stay singular.
                if (delta.TotalHours < 1)
                {
                    unit = "minute";
                    value = (int)delta.TotalMinutes;
                }
                else if (delta.TotalDays < 1)
                {
                    unit = "heure";
                    value = (int)delta.TotalHours;
                }
                else
                {
                    unit = "jour";
                    value = (int)delta.TotalDays;
                }

                bool plural = value > 1;
                return $"{prefix} {value} {unit}{(plural ? "s" : string.Empty)}";
            }
        }

        public string Title => Model?.Title;
        public string ShortContent => Model?.ShortContent;
        /// <summary>
        /// A new empty list is built on each read when there are no links, so additions to it are
        /// not kept.
        /// </summary>
        public List<NewsLink> Links => Model?.Links ?? new List<NewsLink>();
    }
}
