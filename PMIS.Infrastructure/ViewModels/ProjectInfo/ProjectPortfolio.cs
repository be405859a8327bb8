/*
 * Portfolio entry with an ID and Name, a PBI URL and title, and four nullable flags that can each
 * be true, false or unset.
 */
namespace PMIS.Infrastructure.ViewModels.ProjectInfo
{
    public class ProjectPortfolio
    {
        #region Properties

        public int ID { get; set; }

        public string Name { get; set; }

        public string PBIURL { get; set; }

        public string PBITitle { get; set; }

        public bool? ShowDrilling { get; set; }

        public bool? ShowWP { get; set; }

        public bool? ShowWBS { get; set; }

        public bool? ShowGallery { get; set; }

        #endregion Properties
    }
}
