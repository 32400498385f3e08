/*
 * Removes the link between a recipe and an operation. The link's identity is composed from the
 * recipe identity and the operation identity. The link is restored by that composite key and
 * deleted inside a unit of work. A missing link returns a not-found event carrying both raw
 * values; otherwise a deregistered event with the same pair is returned.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.ReceitasOperacao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.ReceitasOperacao.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoReceitaOperacao;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloProduto;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Model;
using Solribex.Dominio.Aplicacao;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.ReceitasOperacao;

sealed class CasoUsoDescadastrarReceitaOperacao : CommandHandler<DescadastrarReceitaOperacao>
{
    readonly Bus bus;

    readonly RepositorioReceitaOperacao repositorioReceitaOperacao;

    readonly UnitOfWorkFactory unitOfWorkFactory;

    public CasoUsoDescadastrarReceitaOperacao(Bus bus, RepositorioReceitaOperacao repositorioReceitaOperacao, UnitOfWorkFactory unitOfWorkFactory)
    {
        this.bus = bus;
        this.repositorioReceitaOperacao = repositorioReceitaOperacao;
        this.unitOfWorkFactory = unitOfWorkFactory;
    }

    public async Task<IEnumerable<EventMessage>> Handle(DescadastrarReceitaOperacao request, CancellationToken cancellationToken)
    {
        // Both parts are needed to address the link. The same operation can appear with different
        // recipes, so the operation identity alone does not identify a single record.
        var identidade = new IdentidadeReceitaOperacao(new IdentidadeReceita(request.Receita), new IdentidadeOperacao(request.Operacao));

        var receitaOperacao = await repositorioReceitaOperacao.Restaurar(identidade, cancellationToken).NoSync();

        if (receitaOperacao == null)
            return Resultado.Evento(new ReceitaOperacaoNaoEncontrado(request.Receita, request.Operacao));

        // The using declaration disposes the unit of work when the method ends. If Remover throws,
        // Commit is skipped.
        using var unitOfWork = unitOfWorkFactory.Create(cancellationToken);

        await unitOfWork.Begin().NoSync();
        await repositorioReceitaOperacao.Remover(receitaOperacao, unitOfWork.Context).NoSync();
        unitOfWork.Commit();

        return Resultado.Evento(new ReceitaOperacaoDescadastrado(request.Receita, request.Operacao));
    }
}
