/*
 * Scores each alternative of a decision matrix by weighted, range-normalised distances to the
 * componentwise minimum and maximum points. DefinitionBase holds the matrix, its transposed
 * columns, the weights and two zeta constants. NewMethod builds a lattice upward from the minimum
 * point, where each step raises one criterion to the next value its column holds. It stores a
 * delta for each edge, then sums edges along a path from each alternative up to the maximum and
 * down to the minimum. Nodes and edges live in process-wide singletons that each constructor
 * clears, and NewMethodNopath instead joins each alternative straight to both extremes.
 */
using System;
using System.Collections.Generic;
using System.Linq;



namespace NewMethodApplication
{
    public abstract class DefinitionBase
    {
        /// <summary>
        /// Rows are alternatives and columns are criteria; every row needs at least as many entries
        /// as row 0, which alone sets NumberOfCriterias.
        /// </summary>
        public Vectors alternatives;
        internal Vectors criteriaValues;
        /// <summary>
        /// One weight per criterion; ComputeD divides by their sum, so only the ratios matter:
        /// weights 1,1 and 2,2 score alike.
        /// </summary>
        public Vector criteriumWeight;

        public int NumberOfCriterias { get { return alternatives[0].Count; } }
        public int NumberOfAlternatives { get { return alternatives.Count; } }
        /// <summary>
        /// Delta for a criterion that does not change along an edge; it stays 0 unless set.
        /// </summary>
        public float Zeta0;
        public bool usePathAlgo = true;
        public float Zeta1 = 1;

        public DefinitionBase()
        {
            alternatives = new Vectors();
            criteriaValues = new Vectors();
        }

        public virtual void GenerateDefinition()
        {
        }

        /// <summary>
        /// GenerateDefinition must fill alternatives before the transpose reads them.
        /// </summary>
        public void Init() { 
            GenerateDefinition();
            GenerateCritValues();
        }

        /// <summary>
        /// Transposes the matrix into one Vector per criterion, anew on each Init.
        /// </summary>
        protected void GenerateCritValues()
        {
            criteriaValues.Clear();
            for (int i = 0; i < NumberOfCriterias; i++)
            {
                criteriaValues.Add(new Vector(alternatives.Select(alt => alt[i]).ToArray()));
            }
        }

        
    }

    public class NewMethodDefinition : DefinitionBase
    {
        public NewMethodDefinition() { }
    }

    public class NewMethod
    {
        internal DefinitionBase def;
        internal Node MinNode;
        internal Node MaxNode;
        internal Nodes Nodes;
        internal EdgesDict Edges;
        internal Vectors results;

        /// <summary>
        /// Clearing the singletons discards any graph left by an earlier NewMethod, which shares
        /// the same objects. The virtual Init runs inside this constructor, after Edges and Nodes
        /// are set.
        /// </summary>
        public NewMethod(DefinitionBase def)
        {
            this.def = def;
            def.Init();

            EdgesDict.Instance.Clear();
            Nodes.Instance.Clear();

            Edges = EdgesDict.Instance;
            Nodes = Nodes.Instance;

            Init();
        }


        public virtual void Init()
        {
            GenerateWholeGraph();
            GetAllEdges(MinNode);
        }

        /// <summary>
        /// MaxNode enters Nodes only when the walk reaches it as a child. With columns {1,3} and
        /// {2,5}, (1 2) yields (3 2) and (1 5), and both lead to (3 5).
        /// </summary>
        public void GenerateWholeGraph()
        {
            Nodes.Instance.Clear();
            var mi = GetMinNode();
            GetMaxNode();
            Nodes.Instance.Add(mi);
            GenerateChildsRecursive(mi);
        }

        internal Node GetMinNode()
        {
            var n = new Node();
            def.criteriaValues.ForEach(alt => n.criteria.Add(alt.Min()));
            MinNode = n;
            return n;

        }

        internal Node GetMaxNode()
        {
            var n = new Node();
            def.criteriaValues.ForEach(alt => n.criteria.Add(alt.Max()));
            MaxNode = n;
            return n;

        }

        internal void GenerateChildsRecursive(Node seed)
        {
            // Generated keeps a node reached from several parents from being expanded again.
            if (seed.Generated) return;
            GenerateChildsForNode(seed);
            foreach(var child in seed.Childs)
            {
                GenerateChildsRecursive(child);
            }
        }

        /// <summary>
        /// A child equal to a stored node is swapped for that instance, so each point has one
        /// object and its links are merged.
        /// </summary>
        internal void GenerateChildsForNode(Node node)
        {
            node.Generated = true;
            Node tempNode;
            for (int i = 0; i < def.NumberOfCriterias; i++)
            {
                tempNode = node.CreateNearestHigherNode(i, def);
                if (tempNode != null)
                {
                    if (Nodes.Instance.ContainsKey(tempNode.ToString()))
                    {
                        tempNode = Nodes.Instance[tempNode.ToString()];
                    }
                    else
                    {
                        Nodes.Instance.Add(tempNode);
                    }
                    if (!node.Childs.Contains(tempNode)) node.Childs.Add(tempNode);
                    if (!tempNode.Parents.Contains(node)) tempNode.Parents.Add(node);
                }
            }
        }

        /// <summary>
        /// One entry per parent-to-child link, keyed parent first; the Contains check keeps
        /// EdgesDict.Add from throwing on a key already present.
        /// </summary>
        internal void GetAllEdges(Node minNode)
        {
            Nodes.Instance.ToList().ForEach(nodePair => {
                nodePair.Value.Childs.ToList().ForEach(child => {
                    if (!Edges.Contains(nodePair.Value, child)) 
                        Edges.Add(nodePair.Value,child, GetEdgeDelta(nodePair.Value, child)); });
            });
        }

        /// <summary>
        /// Along a lattice edge only one criterion changes. With weights 1,1, Zeta1 1, Zeta0 0 and
        /// a step from 1 to 3 over the range 1..3, the deltas are 1 and 0 and the result is 0.5.
        /// </summary>
        internal float GetEdgeDelta(Node n1, Node n2)
        {
            float[] deltas = new float[def.NumberOfCriterias];
            var i = 0;
            n1.criteria.ForEach(crit => {
                deltas[i] = GetParticularDelta(n1.criteria[i], n2.criteria[i],i);
                i++;
            });
            return ComputeD(deltas);
        }

        /// <summary>
        /// A step across the whole range yields Zeta1, with a sign that follows the direction. The
        /// range is zero only when all values of that criterion are equal, and then num1 equals
        /// num2, so the division is not reached.
        /// </summary>
        internal float GetParticularDelta(float num1, float num2, int dimension)
        {
            if (num1 != num2)
                return def.Zeta1 * ((num2 - num1) / (MaxNode.criteria[dimension] - MinNode.criteria[dimension]));
            else
                return def.Zeta0;
        }

        /// <summary>
        /// criteriumWeight needs an entry for each delta, since dim walks through it in step with
        /// the deltas.
        /// </summary>
        internal float ComputeD(float[] deltas)
        {
            int dim = 0;
            float result = 0;
            deltas.ToList().ForEach(delta => result += delta * def.criteriumWeight[dim++]);
            return result / def.criteriumWeight.Sum();
        }

      

        /// <summary>
        /// Enumerates every path from start through Childs or Parents until it reaches a node
        /// without neighbours, which in the lattice is MaxNode or MinNode; a start with no
        /// neighbours gives an empty list.
        /// </summary>
        internal virtual IList<Path> GoAllPaths(Node start, bool stepUp = true)
        {
            var nodes = stepUp ? start.Childs : start.Parents;
            var paths = new List<Path>();
            Path path;
            foreach (var node in nodes)
            {
                path = new Path();
                path.Add(start);
                path.Add(node);
                paths.Add(path);
                GoPaths(paths, path, stepUp);
            }
            return paths;
        }

        /// <summary>
        /// The first branch extends p in place. Every other branch extends its own copy of
        /// originPath.
        /// </summary>
        internal void GoPaths(IList<Path> paths, Path p, bool childsRecursive = true)
        {
            Node lastAdded = p.Last();
            // The copy is taken before the first branch grows p, so the later branches start from
            // the same prefix.
            Path originPath = p.Clone();
            var nodes = childsRecursive ? lastAdded.Childs : lastAdded.Parents;

            for (int i = 0; i < nodes.Count; i++)
            {
                if (i == 0) 
                {
                    p.Add(nodes[i]);
                    GoPaths(paths, p, childsRecursive);
                }
                else
                {
                    var branch = originPath.Clone();
                    branch.Add(nodes[i]);
                    paths.Add(branch);
                    GoPaths(paths, branch, childsRecursive);
                }
                    
            }
        }

        /// <summary>
        /// Each alternative is its own node of the lattice, so its paths step along weighted edges.
        /// </summary>
        internal virtual Node[] GetDefinitionNodes()
        {
            return def.alternatives.Select(a => Nodes.SearchNode(a.ToArray())).ToArray();
        }

        /// <summary>
        /// Only the first path's value is used per direction; an alternative at the extreme point has
        /// no path there and counts 0. The third row is down minus up for each alternative.
        /// </summary>
        public virtual Vectors GetResults()
        {
            var toReturn = new Vectors();
            var criteriaUp = new Vector();
            var criteriaDown = new Vector();
            var criteriaDifference = new Vector();

            foreach (var node in GetDefinitionNodes())
            {
                // Every upward path from a node takes the same number of steps for each criterion,
                // only in a different order, so all paths share one value up to float rounding.
                criteriaUp.Add(GoAllPaths(node).Select(p => p.Value).FirstOrDefault());
                // GetEdgeValue accepts either order, so downward paths reuse the parent-to-child
                // entries and their sum is positive. With one criterion {1,3}, weight 1 and Zeta1
                // 1, alternative 1 gets up 1, down 0 and difference -1.
                criteriaDown.Add(GoAllPaths(node, false).Select(p => p.Value).FirstOrDefault());
            }
            toReturn.Add(criteriaUp);
            toReturn.Add(criteriaDown);
            for (var i = 0; i < criteriaUp.Count; i++)
            {
                criteriaDifference.Add(criteriaDown[i] - criteriaUp[i]);
            }
            toReturn.Add(criteriaDifference);

            return toReturn;
        }

    }

    public class NewMethodNopath : NewMethod
    {
        public NewMethodNopath(DefinitionBase def) : base(def) { }

        /// <summary>
        /// Only the extremes are needed; no nodes or edges are built here.
        /// </summary>
        public override void Init()
        {
            
            Nodes.Instance.Clear();
            GetMinNode();
            GetMaxNode();
            
        }

        /// <summary>
        /// Links are set only on the new node, which leaves the lists of MinNode and MaxNode
        /// unchanged.
        /// </summary>
        internal override Node[] GetDefinitionNodes()
        {
            var defNodes = new List<Node>();
            def.alternatives.ForEach(a => {
                var node = new Node(a);
                node.Parents.Add(MinNode);
                node.Childs.Add(MaxNode);
                defNodes.Add(node);
            });
            return defNodes.ToArray();
        }

        /// <summary>
        /// The indexer overwrites, so a repeated alternative does not throw. The delta runs from
        /// the lower to the higher point in both directions, and all criteria change in one edge.
        /// An alternative equal to an extreme therefore scores Zeta0 there rather than 0.
        /// </summary>
        internal override IList<Path> GoAllPaths(Node start, bool stepUp = true)
        {
            var lastNode = stepUp ? MaxNode : MinNode;
            List<Path> toReturn = new List<Path>();
            var path = new Path();
            path.Add(start);
            path.Add(lastNode);
            toReturn.Add(path);
            if (stepUp)
                Edges[Edges.CreateKey(start, lastNode)] = GetEdgeDelta(start, lastNode);
            else
                Edges[Edges.CreateKey(start, lastNode)] = GetEdgeDelta(lastNode, start);
            return toReturn;
        }

        
    }

}
