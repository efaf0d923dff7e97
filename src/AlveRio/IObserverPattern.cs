/*
 * Pairs a subject, which attaches, detaches and notifies observers, with observers whose Update
 * receives that subject.
 */
namespace torsaFen.AlveRio
{
    public interface IUpdateObserver
    {
        void Update(IUpdateSubject subject);
    }

    public interface IUpdateSubject
    {
        void Attach(IUpdateObserver observer);
        void Detach(IUpdateObserver observer);
        void Notify();
    }
}
