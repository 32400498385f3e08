/*
 * EventMessage records for Receita, with two item records that are plain data rather than
 * messages. Their Produto is an int, so building them from a command's ItemReceitaReceita takes
 * the Identidade out of its ReferenciaProduto.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.Receitas.Eventos
{
    public sealed record ItemReceitaReceitaCadastrado(int Produto, double Concentracao);

    public sealed record ItemReceitaReceitaAlterado(int Produto, double Concentracao);

    public sealed record ReceitaCadastrada(int Identidade, string Nome, ItemReceitaReceitaCadastrado[] ItemsReceita) : EventMessage;

    public sealed record IdentidadeReceitaJaExiste(int Identidade) : EventMessage;

    public sealed record NomeReceitaJaExiste(string Nome) : EventMessage;

    public sealed record ReceitaNaoEncontrada(int Identidade) : EventMessage;

    public sealed record NomeReceitaAlterado(int Identidade, string NovoNome) : EventMessage;

    /// <summary>
    /// Holds the whole new item array; as with any array member of a record, equality compares the
    /// reference, not the items.
    /// </summary>
    public sealed record ItemsReceitaAlterado(int Identidade, ItemReceitaReceitaAlterado[] NovosItems) : EventMessage;

    public sealed record NaoPermitidoDescadastrarReceitaComSubordinados(int Identidade) : EventMessage;

    public sealed record ReceitaDescadastrada(int Identidade) : EventMessage;
}
