using System.Dynamic;
using System.Linq.Expressions;
using DynamORM.Enumerations;

namespace DynamORM.Builders.Extensions
{
    /// <summary>
    /// Node of the lambda parser: a dynamic lambda is called with a root node, and every member
    /// read, method call and operator on it records a new node, which the query builders render
    /// to SQL.
    /// </summary>
    public class DynamicNode : DynamicObject
    {
        // The node keeps its state in one private field: the runtime binder binds a member name
        // such as x.Name to a real member of the node before it asks TryGetMember.
        private readonly DynamicNodeInfo _info;

        /// <summary>Initializes a new root node.</summary>
        internal DynamicNode()
        {
            _info = new DynamicNodeInfo(DynamicNodeType.Root, null, null, default, null, new List<KeyValuePair<string, object>>());
        }

        private DynamicNode(DynamicNodeType type, DynamicNode parent, string name, ExpressionType operation, object[] arguments)
        {
            _info = new DynamicNodeInfo(type, parent, name, operation, arguments, parent._info.Sets);
        }

        /// <summary>Gets what a node recorded.</summary>
        /// <param name="node">The node.</param>
        /// <returns>The recorded kind, name, operands and member assignments.</returns>
        internal static DynamicNodeInfo GetNodeInfo(DynamicNode node) => node._info;

        /// <inheritdoc />
        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            result = new DynamicNode(DynamicNodeType.Member, this, binder.Name, default, null);
            return true;
        }

        /// <inheritdoc />
        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            _info.Sets.Add(new KeyValuePair<string, object>(binder.Name, value));
            return true;
        }

        /// <inheritdoc />
        public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
        {
            result = new DynamicNode(DynamicNodeType.Method, this, binder.Name, default, args);
            return true;
        }

        /// <inheritdoc />
        public override bool TryBinaryOperation(BinaryOperationBinder binder, object arg, out object result)
        {
            result = Binary(this, binder.Operation, arg);
            return true;
        }

        /// <inheritdoc />
        public override bool TryUnaryOperation(UnaryOperationBinder binder, out object result)
        {
            // && and || first ask whether the left operand alone decides the result. It never
            // does, so both operands reach the And or Or operation.
            if (binder.Operation == ExpressionType.IsFalse || binder.Operation == ExpressionType.IsTrue)
                result = false;
            else
                result = new DynamicNode(DynamicNodeType.Unary, this, null, binder.Operation, null);

            return true;
        }

        /// <summary>Records an equality comparison.</summary>
        public static object operator ==(DynamicNode left, DynamicNode right) => Binary(left, ExpressionType.Equal, right);

        /// <summary>Records an inequality comparison.</summary>
        public static object operator !=(DynamicNode left, DynamicNode right) => Binary(left, ExpressionType.NotEqual, right);

        /// <summary>Records an equality comparison.</summary>
        public static object operator ==(DynamicNode left, object right) => Binary(left, ExpressionType.Equal, right);

        /// <summary>Records an inequality comparison.</summary>
        public static object operator !=(DynamicNode left, object right) => Binary(left, ExpressionType.NotEqual, right);

        /// <summary>Records an equality comparison.</summary>
        public static object operator ==(object left, DynamicNode right) => Binary(right, ExpressionType.Equal, left);

        /// <summary>Records an inequality comparison.</summary>
        public static object operator !=(object left, DynamicNode right) => Binary(right, ExpressionType.NotEqual, left);

        /// <inheritdoc />
        public override bool Equals(object obj) => ReferenceEquals(this, obj);

        /// <inheritdoc />
        public override int GetHashCode() => base.GetHashCode();

        private static DynamicNode Binary(DynamicNode left, ExpressionType operation, object right)
        {
            return new DynamicNode(DynamicNodeType.Binary, left, null, operation, new[] { right });
        }
    }

    /// <summary>What a parser node recorded.</summary>
    internal sealed class DynamicNodeInfo
    {
        public DynamicNodeInfo(DynamicNodeType nodeType, DynamicNode parent, string name, ExpressionType operation, object[] arguments, List<KeyValuePair<string, object>> sets)
        {
            NodeType = nodeType;
            Parent = parent;
            Name = name;
            Operation = operation;
            Arguments = arguments;
            Sets = sets;
        }

        /// <summary>Gets the kind of the node.</summary>
        public DynamicNodeType NodeType { get; private set; }

        /// <summary>Gets the node this one was made from (the left operand of an operation).</summary>
        public DynamicNode Parent { get; private set; }

        /// <summary>Gets the member or method name.</summary>
        public string Name { get; private set; }

        /// <summary>Gets the operation of a binary or unary node.</summary>
        public ExpressionType Operation { get; private set; }

        /// <summary>Gets the method arguments, or the right operand of a binary node.</summary>
        public object[] Arguments { get; private set; }

        /// <summary>Gets the member assignments recorded by the lambda, in order.</summary>
        public List<KeyValuePair<string, object>> Sets { get; private set; }
    }
}
