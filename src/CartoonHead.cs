/// <summary>
/// The project's own namespace, imported by the data and menu scripts; it holds no types yet.
/// </summary>
namespace CartoonHead
{
}
