// Stand-in for the DOTween library: the game only names its namespace (using DG.Tweening;).
namespace DG.Tweening
{
}
