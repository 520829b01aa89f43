// Stand-in for FFImageLoading.Transformations: the tint the app sets on its images.
namespace FFImageLoading.Transformations
{
    public class TintTransformation : FFImageLoading.Work.ITransformation
    {
        public string HexColor { get; set; }
        public bool EnableSolidColor { get; set; }
    }
}
