namespace FendaNor.Common
{
    public partial class Printing : BaseModel
    {
    }
}
