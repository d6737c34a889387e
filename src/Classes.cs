/*
 * Graph pieces for NewMethod: a Node is a point of criterion values whose text form is its
 * identity, serving as the key in the shared Nodes and EdgesDict singletons and in Equals. An edge
 * key joins two node strings, and a Path sums the stored edge values between consecutive nodes.
 * Vector and Vectors are float lists used both for matrix rows and for transposed columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace NewMethodApplication
{
    public class Path: List<Node>
    {
        /// <summary>
        /// A missing edge returns NaN, which makes the whole sum NaN; a path of fewer than two
        /// nodes gives 0.
        /// </summary>
        public float Value
        {
            get
            {
                var value = 0f;
                for (int i = 1; i < Count; i++)
                {
                    value += EdgesDict.Instance.GetEdgeValue(this[i], this[i - 1]);
                }
                return value;
            }
        }

        /// <summary>
        /// Copies the list, not the nodes, so the clone can grow without changing this path.
        /// </summary>
        public Path Clone()
        {
            var p = new Path();
            p.AddRange(this);
            return p;
        }

        public override string ToString()
        {
            return base.ToString() + " " + Value.ToString();
        }
    }

    /// <summary>
    /// Keys are the two node strings joined by a space, first node first; Add throws on a repeated
    /// key.
    /// </summary>
    public class EdgesDict : Dictionary<string, float>
    {
        public static EdgesDict Instance
        {
            get
            {
                return Singleton<EdgesDict>.Instance;
            }
        }

        public string CreateKey(Node n1, Node n2)
        {
            return n1.ToString() + " " + n2.ToString();
        }

        public void Add(Node n1, Node n2, float value)
        {
            Add(CreateKey(n1, n2), value);
        }

        public bool Contains(Node n1, Node n2)
        {
            return ContainsKey(CreateKey(n1, n2));
        }

        /// <summary>
        /// Tries both orders, so callers need not know which way an edge was stored.
        /// </summary>
        public float GetEdgeValue(Node n1, Node n2)
        {
            if (Contains(n1, n2)) return this[CreateKey(n1, n2)];
            if (Contains(n2, n1)) return this[CreateKey(n2, n1)];
            return float.NaN;
        }

        
    }

    public class Nodes : Dictionary<string, Node>
    {
        public static Nodes Instance
        {
            get
            {
                return Singleton<Nodes>.Instance;
            }
        }

        /// <summary>
        /// Compares floats exactly and throws ArgumentException when no node matches.
        /// </summary>
        public Node SearchNode(float[] a)
        {
            foreach (var n in Values)
            {
                
                if (n.criteria.SequenceEqual(a))
                    return n;
            }
            throw new ArgumentException("Node not found");
        }

        public  void Add(Node n)
        {
            Add(n.ToString(), n);
        }
    }

    /// <summary>
    /// Childs and Parents hold the points one step above and one step below.
    /// </summary>
    public class Node
    {
        public IList<Node> Childs { get { return _childs; } set { _childs = value; } }
        public IList<Node> Parents { get { return _parents; } set { _parents = value; } }
        public Vector criteria;
        private IList<Node> _childs = new List<Node>();
        private IList<Node> _parents = new List<Node>();
        private bool _generated = false;
        public bool Generated { get { return _generated; } set { _generated = value; } }

        public Node(Vector crit)
        {
            criteria = crit;
        }
        public Node()
        {
            criteria = new Vector();
        }

        /// <summary>
        /// An empty criteria list makes Remove throw; the text follows float.ToString and so the
        /// current culture.
        /// </summary>
        public override string ToString()
        {
            string toReturn = string.Empty;
            criteria.ForEach(crit => toReturn += crit.ToString() + " ");
            toReturn = toReturn.Remove(toReturn.Length - 1, 1);
            return toReturn;
        }

        public override bool Equals(object obj)
        {
            Node node;
            if (obj == null)
            {
                return false;
            }

            node = obj as Node;
            if (node == null)
            {
                return false;
            }
            return ToString() == node.ToString();
        }

        internal float GetNearestHigherCriteria(int dimensionIndex, DefinitionBase def)
        {
            // Returns the first column value strictly above this node's value, or NaN. For column
            // {5,1,3}, a node at 1 gives 3 and a node at 5 gives NaN.
            return def.criteriaValues[dimensionIndex].OrderBy(i => i).Where(val => val > criteria[dimensionIndex]).DefaultIfEmpty(float.NaN).FirstOrDefault();
        }

        /// <summary>
        /// Works on a copy of the criteria so this node is unchanged; returns null when the
        /// dimension is already at its top.
        /// </summary>
        public Node CreateNearestHigherNode(int dimensionIndex, DefinitionBase def)
        {
            var newVal = GetNearestHigherCriteria(dimensionIndex, def);
            if (!float.IsNaN(newVal))
            {
                var newNode = new Node(new Vector(this.criteria.ToArray()));
                newNode.criteria[dimensionIndex] = newVal;
                return newNode;
            }
            else
                return null;
        }
    }

    /// <summary>
    /// One lazily created T per type argument, shared process-wide; the default mode of Lazy
    /// creates it once even under concurrent access.
    /// </summary>
    public class Singleton<T> where T : class, new()
    {
        static readonly Lazy<T> instance = new Lazy<T>(() => new T());
        Singleton()
        {
        }
        public static T Instance
        {
            get
            {
                return instance.Value;
            }
        }
    }

    public class Vector : List<float>
    {
        public Vector(float[] f)
        {
            f.ToList().ForEach(t => Add(t));
        }

        /// <summary>
        /// Parses the text of each item, so a non-numeric item throws FormatException.
        /// </summary>
        public Vector(IEnumerable<object> f)
        {
            f.ToList().ForEach(t => Add(float.Parse(t.ToString())));
        }

        public Vector() { }

        public override bool Equals(object obj)
        {
            Vector vector;
            if (obj == null)
            {
                return false;
            }

            vector = obj as Vector;
            if (vector == null)
            {
                return false;
            }
            return vector.SequenceEqual(this);
        }

        public override string ToString()
        {
            string toReturn = string.Empty;
            ForEach(crit => toReturn += crit.ToString() + " ");
            toReturn = toReturn.Remove(toReturn.Length - 1, 1);
            return toReturn;
        }

    }
    public class Vectors : List<Vector>
    {

    }


}
