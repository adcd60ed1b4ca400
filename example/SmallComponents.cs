namespace Example
{
    public partial class World
    {
        void BuildSmallComponents()
        {
        }
    }
}
