/*
 * Handles the command that links a work front to a planning. It wraps the request's two integer
 * ids in typed identities and confirms that the work front and the planning both exist. Only then
 * does it build the link aggregate and add it inside a unit of work. The public Handle calls
 * PreValidacao and continues to the private Handle overload only when that returns null. Failures
 * and success are both reported as returned event lists.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.FrentesTrabalho.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.FrentesTrabalhoPlanejamento;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.FrentesTrabalhoPlanejamento.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.Planejamentos.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEmpresa.AgregadoFrenteTrabalho;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPlanejamento.AgregadoFrenteTrabalhoPlanejamento;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPlanejamento.AgregadoPlanejamento;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEmpresa;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPlanejamento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Model;
using Solribex.Infrastructure.DependencyInversion;
using Solribex.Dominio.Aplicacao;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloPlanejamento.FrentesTrabalhoPlanejamento
{
    internal sealed class CasoUsoCadastrarFrenteTrabalhoPlanejamento : CommandHandler<CadastrarFrenteTrabalhoPlanejamento>
    {
        private readonly RepositorioFrenteTrabalhoPlanejamento repositorioFrenteTrabalhoPlanejamento;
        private readonly RepositorioPlanejamento repositorioPlanejamento;
        private readonly RepositorioFrenteTrabalho repositorioFrenteTrabalho;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoCadastrarFrenteTrabalhoPlanejamento(RepositorioFrenteTrabalhoPlanejamento repositorioFrenteTrabalhoPlanejamento, RepositorioPlanejamento repositorioPlanejamento, RepositorioFrenteTrabalho repositorioFrenteTrabalho, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioFrenteTrabalhoPlanejamento = repositorioFrenteTrabalhoPlanejamento;
            this.repositorioPlanejamento = repositorioPlanejamento;
            this.repositorioFrenteTrabalho = repositorioFrenteTrabalho;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarFrenteTrabalhoPlanejamento request, CancellationToken cancellationToken)
        {
            // Converting once here gives validation and the composite identity the very same typed
            // values.
            var atributos = new Atributos(request.IdentidadeFrenteTrabalho, request.IdentidadePlanejamento);

            // A non-null list is the first failure event and is returned as is, so no unit of work
            // is opened.
            var erros = await PreValidacao(atributos, cancellationToken).NoSync();
            if (erros != null)
                return erros;

            var identidade = new IdentidadeFrenteTrabalhoPlanejamento(atributos.FrenteTrabalho, atributos.Planejamento);
            return await Handle(identidade, cancellationToken).NoSync();
        }

        /// <summary>
        /// The work front is checked before the planning, and the first miss returns at once. With
        /// work front 3 present and planning 9 absent, the result is PlanejamentoNaoEncontrado(9).
        /// </summary>
        private async Task<IEnumerable<EventMessage>> PreValidacao(Atributos atributos, CancellationToken cancellationToken)
        {
            var frenteTrabalhoFoiEncontrada = await repositorioFrenteTrabalho.Existe(atributos.FrenteTrabalho, cancellationToken).NoSync();
            if (!frenteTrabalhoFoiEncontrada)
                return Resultado.Evento(new FrenteTrabalhoNaoEncontrada(atributos.FrenteTrabalho.Valor));

            var planejamentoFoiEncontrado = await repositorioPlanejamento.Existe(atributos.Planejamento, cancellationToken).NoSync();
            if (!planejamentoFoiEncontrado)
                return Resultado.Evento(new PlanejamentoNaoEncontrado(atributos.Planejamento.Valor));

            // Null here, not an empty list, tells the caller both records were found.
            return null;
        }

        /// <summary>
        /// The aggregate is created before the unit of work exists. Nothing here looks for an
        /// existing link with the same pair, so a repeated request relies on Adicionar's behaviour.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> Handle(IdentidadeFrenteTrabalhoPlanejamento identidade, CancellationToken cancellationToken)
        {
            var frenteTrabalhoPlanejamento = new FrenteTrabalhoPlanejamento(identidade);
            // Begin must finish before Adicionar reads unitOfWork.Context, and Commit follows the
            // awaited add. Leaving the using block disposes the unit of work on success or
            // exception.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioFrenteTrabalhoPlanejamento.Adicionar(frenteTrabalhoPlanejamento, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            // The event's two integers are read back from the aggregate's identity, which was
            // built from the request values.
            return Resultado.Evento(new FrenteTrabalhoPlanejamentoCadastrado(frenteTrabalhoPlanejamento.Identidade.FrenteTrabalho.Valor, frenteTrabalhoPlanejamento.Identidade.Planejamento.Valor));
        }

        /// <summary>
        /// Private value type holding the two typed identities for a single request.
        /// </summary>
        private readonly struct Atributos
        {
            public readonly IdentidadeFrenteTrabalho FrenteTrabalho;
            public readonly IdentidadePlanejamento Planejamento;

            public Atributos(int frenteTrabalho, int planejamento)
            {
                FrenteTrabalho = new IdentidadeFrenteTrabalho(frenteTrabalho);
                Planejamento = new IdentidadePlanejamento(planejamento);
            }
        }
    }
}
