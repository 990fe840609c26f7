using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.MGISSDK.Geometries;
using Brimeto.OBVANEX.Resources;
using Data.Field;
using Data.Field.Feature;
using GalaSoft.MvvmLight.Command;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// The current project's form types, under a heading per geometry; choosing one starts a new
    /// form of that type in the open job.
    /// </summary>
    public class FeatureTypesListViewModel : ViewModelBaseEx
    {
        /// <summary>
        /// Holds the last list loaded; with no project open, the getter returns this list
        /// unchanged.
        /// </summary>
        private List<FeatureTypesData> _featureTypesList = new List<FeatureTypesData>();

        public FeatureTypesListViewModel()
        {
            ItemSelectedCommand = new RelayCommand<FeatureTypesData>(CreateFeature);
        }

        public IList<FeatureTypesData> FeatureTypesList
        {
            get
            {
                var project = ApplicationController.Instance.DataManager.CurrentProject;
                // Read each time: a sync may have brought in templates since.
                if (project != null)
                {
                    _featureTypesList = Load(project.Id);
                }
                return _featureTypesList;
            }
        }

        public RelayCommand<FeatureTypesData> ItemSelectedCommand { get; private set; }

        private static List<FeatureTypesData> Load(string projectId)
        {
            // The order here fixes the section order: points, lines, areas, then forms without
            // geometry. Types of any other geometry are never listed.
            var headings = new[]
            {
                Tuple.Create(GeometryType.Point, TerraFlexStrings.Point),
                Tuple.Create(GeometryType.Line, TerraFlexStrings.Line),
                Tuple.Create(GeometryType.Polygon, TerraFlexStrings.Area),
                Tuple.Create(GeometryType.Null, TerraFlexStrings.None)
            };
            var types = FieldStore.Local.GetFeatureTypes(projectId);
            var list = new List<FeatureTypesData>();
            foreach (var heading in headings)
            {
                var ofKind = types.Where(t => t.GeometryType == heading.Item1).ToList();
                // A geometry with no types gets no heading, so no section shows empty.
                if (ofKind.Count == 0)
                    continue;
                // A heading row is built from a label and its types follow it. Two point types and
                // one area type give five rows: Point, two types, Area, one type.
                list.Add(new FeatureTypesData(heading.Item2));
                list.AddRange(ofKind.Select(t => new FeatureTypesData(t)));
            }
            return list;
        }

        /// <summary>
        /// Needs an open project and job; if either is null, building the feature throws.
        /// </summary>
        private static void CreateFeature(FeatureTypesData data)
        {
            var dataManager = ApplicationController.Instance.DataManager;
            // The "N" format gives 32 hex digits without hyphens. Every new form starts as a draft
            // stamped in UTC.
            var feature = new CollectedFeature
            {
                Id = Guid.NewGuid().ToString("N"),
                ProjectId = dataManager.CurrentProject.Id,
                JobId = dataManager.CurrentJob.Id,
                TypeId = data.FeatureType.Id,
                Status = FeatureStatus.Draft,
                Created = DateTime.UtcNow
            };
            ApplicationController.Instance.EditFeature(feature);
        }
    }
}
