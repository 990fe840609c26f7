using Brimeto.MGISSDK.Data.Field;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// A project card: its name, number of jobs and image, with the blurred image for the backdrop.
    /// </summary>
    public class ProjectListItem
    {
        private byte[] _blurImage;

        public ProjectListItem(Project project, int jobsCount, byte[] image)
        {
            Project = project;
            JobsCount = jobsCount.ToString();
            Image = image;
        }

        public Project Project { get; private set; }

        public string Name
        {
            get { return Project.Name; }
        }

        public string JobsCount { get; private set; }

        public byte[] Image { get; private set; }

        public bool NoImage
        {
            get { return Image == null; }
        }

        /// <summary>
        /// Blurred when first asked for.
        /// </summary>
        public byte[] BlurImage
        {
            get
            {
                if (_blurImage == null && Image != null)
                    _blurImage = Services.Get<IBlur>().BlurImage(Image);
                return _blurImage;
            }
        }
    }
}
