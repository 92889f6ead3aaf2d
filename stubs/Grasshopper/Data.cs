// Stand-in for Grasshopper's data types (Grasshopper.dll, which no registry serves): paths, trees and the
// goo that wraps values, written from what Mensa's code calls.
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Data;

namespace Grasshopper.Kernel.Data
{
    public class GH_Path
    {
        readonly int[] indices;
        public GH_Path(params int[] indices) { this.indices = indices; }
        public override bool Equals(object obj) => obj is GH_Path other && other.indices.SequenceEqual(indices);
        public override int GetHashCode() => indices.Aggregate(17, (hash, index) => hash * 31 + index);
    }

    /// <summary>A tree: branches of items, each under a path, in the order their paths were added.</summary>
    public class GH_Structure<T>
    {
        readonly List<List<T>> branches = new List<List<T>>();
        public List<GH_Path> Paths { get; } = new List<GH_Path>();
        public int PathCount => Paths.Count;
        public List<T> get_Branch(GH_Path path) => Paths.IndexOf(path) is int index && index >= 0 ? branches[index] : null;
        public void Append(T item, GH_Path path) => EnsurePath(path).Add(item);
        public List<T> AllData() => branches.SelectMany(branch => branch).ToList();

        public void Clear()
        {
            Paths.Clear();
            branches.Clear();
        }

        protected List<T> EnsurePath(GH_Path path)
        {
            if (!Paths.Contains(path))
            {
                Paths.Add(path);
                branches.Add(new List<T>());
            }
            return get_Branch(path);
        }
    }
}

namespace Grasshopper
{
    public class DataTree<T> : GH_Structure<T>
    {
        /// <summary>Puts item at index in the branch, filling any gap before it with empty items.</summary>
        public void Insert(T item, GH_Path path, int index)
        {
            var branch = EnsurePath(path);
            while (branch.Count < index) branch.Add(default);
            branch.Insert(index, item);
        }
    }
}

namespace Grasshopper.Kernel.Types
{
    public interface IGH_Goo { }

    public abstract class GH_Goo<T> : IGH_Goo
    {
        protected GH_Goo(T value) { Value = value; }
        public T Value { get; set; }
        public override string ToString() => Value?.ToString();
    }

    public class GH_Integer : GH_Goo<int> { public GH_Integer(int value) : base(value) { } }
    public class GH_Number : GH_Goo<double> { public GH_Number(double value) : base(value) { } }
    public class GH_String : GH_Goo<string> { public GH_String(string value) : base(value) { } }

    /// <summary>Goo for a value of any other type.</summary>
    public class GH_ObjectWrapper : GH_Goo<object> { public GH_ObjectWrapper(object value) : base(value) { } }
}
