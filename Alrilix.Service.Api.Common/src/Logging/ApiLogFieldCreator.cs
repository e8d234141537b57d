using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Alrilix.Service.Api.Common.Logging
{
    /// <summary>
    /// Класс для создания ApiLogField с впомощью выражений
    /// </summary>
    public sealed class ApiLogFieldCreator
    {
        /// <summary>
        /// Создает массив ApiLogField из набора выражений типа String, Decimal, Enum, Guid, DateTime
        /// </summary>
        /// <param name="expressions">Набор выражений анонимных методов, представляющих переданные параметры из вших методов.
        /// Имя переданного параметра будет использоваться имя поля в ApiLogField.</param>
        /// <returns>Массив ApiLogField</returns>
        public static ApiLogField[] CreateArray(params Expression<Func<string>>[] expressions)
        {
            // The overloads differ only by lambda return type. An int variable binds to the
            // decimal overload through implicit conversion, e.g. () => count, whose body is then a
            // Convert node.
            return CreateArray(FromExpression, expressions);
        }

        /// <summary>
        /// Создает массив ApiLogField из набора выражений типа String, Decimal, Enum, Guid, DateTime
        /// </summary>
        /// <param name="expressions">Набор выражений анонимных методов, представляющих переданные параметры из вших методов.
        /// Имя переданного параметра будет использоваться имя поля в ApiLogField.</param>
        /// <returns>Массив ApiLogField</returns>
        public static ApiLogField[] CreateArray(params Expression<Func<decimal>>[] expressions)
        {
            return CreateArray(FromExpression, expressions);
        }

        /// <summary>
        /// Создает массив ApiLogField из набора выражений типа String, Decimal, Enum, Guid, DateTime
        /// </summary>
        /// <param name="expressions">Набор выражений анонимных методов, представляющих переданные параметры из вших методов.
        /// Имя переданного параметра будет использоваться имя поля в ApiLogField.</param>
        /// <returns>Массив ApiLogField</returns>
        public static ApiLogField[] CreateArray(params Expression<Func<DateTime>>[] expressions)
        {
            return CreateArray(FromExpression, expressions);
        }

        /// <summary>
        /// Создает массив ApiLogField из набора выражений типа String, Decimal, Enum, Guid, DateTime
        /// </summary>
        /// <param name="expressions">Набор выражений анонимных методов, представляющих переданные параметры из вших методов.
        /// Имя переданного параметра будет использоваться имя поля в ApiLogField.</param>
        /// <returns>Массив ApiLogField</returns>
        public static ApiLogField[] CreateArray(params Expression<Func<bool>>[] expressions)
        {
            return CreateArray(FromExpression, expressions);
        }

        /// <summary>
        /// Создает ApiLogField из выражения анонимного метода, представляющего переданный параметра из вшего метода.
        /// Имя переменной будет использоваться имя поля в ApiLogField.
        /// </summary>
        public static ApiLogField FromExpression(Expression<Func<string>> expression)
        {
            var variableName = GetVariableNameFromExpression(expression);
            // Every call compiles the expression tree anew and runs it once. Fields pay that cost
            // each time, so this suits logging paths rather than tight loops.
            return new ApiLogField(variableName, expression.Compile().Invoke());
        }

        /// <summary>
        /// Создает ApiLogField из выражения анонимного метода, представляющего переданный параметра из вшего метода.
        /// Имя переменной будет использоваться имя поля в ApiLogField.
        /// </summary>
        public static ApiLogField FromExpression(Expression<Func<decimal>> expression)
        {
            var variableName = GetVariableNameFromExpression(expression);
            return new ApiLogField(variableName, expression.Compile().Invoke());
        }

        /// <summary>
        /// Создает ApiLogField из выражения анонимного метода, представляющего переданный параметра из вшего метода.
        /// Имя переменной будет использоваться имя поля в ApiLogField.
        /// </summary>
        public static ApiLogField FromExpression(Expression<Func<Enum>> expression)
        {
            // Returning an enum as Enum boxes it, so the body is Convert(member).
            // GetVariableNameFromExpression unwraps that one level.
            var variableName = GetVariableNameFromExpression(expression);
            return new ApiLogField(variableName, expression.Compile().Invoke());
        }

        /// <summary>
        /// Создает ApiLogField из выражения анонимного метода, представляющего переданный параметра из вшего метода.
        /// Имя переменной будет использоваться имя поля в ApiLogField.
        /// </summary>
        public static ApiLogField FromExpression(Expression<Func<Guid>> expression)
        {
            var variableName = GetVariableNameFromExpression(expression);
            return new ApiLogField(variableName, expression.Compile().Invoke());
        }

        /// <summary>
        /// Создает ApiLogField из выражения анонимного метода, представляющего переданный параметра из вшего метода.
        /// Имя переменной будет использоваться имя поля в ApiLogField.
        /// </summary>
        public static ApiLogField FromExpression(Expression<Func<DateTime>> expression)
        {
            var variableName = GetVariableNameFromExpression(expression);
            return new ApiLogField(variableName, expression.Compile().Invoke());
        }

        /// <summary>
        /// Создает ApiLogField из выражения анонимного метода, представляющего переданный параметра из вшего метода.
        /// Имя переменной будет использоваться имя поля в ApiLogField.
        /// </summary>
        public static ApiLogField FromExpression(Expression<Func<bool>> expression)
        {
            var variableName = GetVariableNameFromExpression(expression);
            return new ApiLogField(variableName, expression.Compile().Invoke());
        }

        /// <summary>
        /// Output order matches argument order. Empty params yield an empty array. The first
        /// expression that fails throws, and no partial array is returned.
        /// </summary>
        private static ApiLogField[] CreateArray<T>(
            Func<Expression<Func<T>>, ApiLogField> getValueFunc,
            params Expression<Func<T>>[] expressions)
        {
            var arr = new List<ApiLogField>();
            foreach (var expression in expressions)
            {
                arr.Add(getValueFunc(expression));
            }

            return arr.ToArray();
        }

        /// <summary>
        /// Accepted shapes are () =&gt; local, () =&gt; obj.Prop, and either one wrapped in a
        /// single conversion. A captured local is a closure field, so its name is the variable
        /// name. Constants, method calls or arithmetic such as () =&gt; a + b throw
        /// InvalidOperationException.
        /// </summary>
        private static string GetVariableNameFromExpression(LambdaExpression expression)
        {
            var memberExpression = expression.Body as MemberExpression;
            var unaryExpression = expression.Body as UnaryExpression;

            if (memberExpression == null && (unaryExpression?.NodeType == ExpressionType.Convert || unaryExpression?.NodeType == ExpressionType.ConvertChecked))
            {
                // Only one conversion level is unwrapped. A cast of a cast still fails, and so do
                // other unary forms such as !flag or array.Length.
                memberExpression = unaryExpression.Operand as MemberExpression;
            }

            if (memberExpression == null)
            {
                throw new InvalidOperationException("Неудалось получить название переменной из дерева выражений: " + expression);
            }

            // Only the last member name is used: () => order.Id and () => user.Id both produce
            // "Id".
            return memberExpression.Member.Name;
        }
    }
}
