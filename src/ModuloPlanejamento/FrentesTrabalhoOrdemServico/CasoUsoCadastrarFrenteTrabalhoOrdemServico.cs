/*
 * Handles the command that links a work front to a service order. It wraps the request's two
 * integer ids in typed identities and checks that each referenced record exists. Only then does it
 * build the link aggregate and persist it inside a unit of work. The public Handle runs
 * PreValidacao first and hands control to the private Handle overload only when validation returns
 * null. Both the not-found outcomes and the success outcome come back as event lists, not as
 * exceptions.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.FrentesTrabalho.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.FrentesTrabalhoOrdemServico;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.FrentesTrabalhoOrdemServico.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.OrdensServico.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEmpresa.AgregadoFrenteTrabalho;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPlanejamento.AgregadoFrenteTrabalhoOrdemServico;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPlanejamento.AgregadoOrdemServico;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEmpresa;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPlanejamento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Model;
using Solribex.Infrastructure.DependencyInversion;
using Solribex.Dominio.Aplicacao;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloPlanejamento.FrentesTrabalhoOrdemServico
{
    internal sealed class CasoUsoCadastrarFrenteTrabalhoOrdemServico : CommandHandler<CadastrarFrenteTrabalhoOrdemServico>
    {
        private readonly RepositorioFrenteTrabalhoOrdemServico repositorioFrenteTrabalhoOrdemServico;
        private readonly RepositorioOrdemServico repositorioOrdemServico;
        private readonly RepositorioFrenteTrabalho repositorioFrenteTrabalho;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoCadastrarFrenteTrabalhoOrdemServico(RepositorioFrenteTrabalhoOrdemServico repositorioFrenteTrabalhoOrdemServico, RepositorioOrdemServico repositorioOrdemServico, RepositorioFrenteTrabalho repositorioFrenteTrabalho, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioFrenteTrabalhoOrdemServico = repositorioFrenteTrabalhoOrdemServico;
            this.repositorioOrdemServico = repositorioOrdemServico;
            this.repositorioFrenteTrabalho = repositorioFrenteTrabalho;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarFrenteTrabalhoOrdemServico request, CancellationToken cancellationToken)
        {
            // The struct converts both integers once, so the existence checks and the composite
            // identity below use the same typed values.
            var atributos = new Atributos(request.IdentidadeFrenteTrabalho, request.IdentidadeOrdemServico);

            // A null result means both checks passed. A non-null list is the failure event and is
            // returned unchanged, so nothing is written.
            var erros = await PreValidacao(atributos, cancellationToken).NoSync();
            if (erros != null)
                return erros;

            var identidade = new IdentidadeFrenteTrabalhoOrdemServico(atributos.FrenteTrabalho, atributos.OrdemServico);
            return await Handle(identidade, cancellationToken).NoSync();
        }

        /// <summary>
        /// Checks run in order and stop at the first miss. For work front 7 and service order 12
        /// both absent, only FrenteTrabalhoNaoEncontrada(7) is returned, and the service order
        /// lookup never runs.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> PreValidacao(Atributos atributos, CancellationToken cancellationToken)
        {
            var frenteTrabalhoFoiEncontrada = await repositorioFrenteTrabalho.Existe(atributos.FrenteTrabalho, cancellationToken).NoSync();
            if (!frenteTrabalhoFoiEncontrada)
                return Resultado.Evento(new FrenteTrabalhoNaoEncontrada(atributos.FrenteTrabalho.Valor));

            var ordemServicoFoiEncontrada = await repositorioOrdemServico.Existe(atributos.OrdemServico, cancellationToken).NoSync();
            if (!ordemServicoFoiEncontrada)
                return Resultado.Evento(new OrdemServicoNaoEncontrada(atributos.OrdemServico.Valor));

            // Null, not an empty list, is the success signal that the public Handle tests for.
            return null;
        }

        /// <summary>
        /// The aggregate is built before the unit of work opens. No check for an already linked
        /// pair is made here, so how a duplicate is treated depends on Adicionar.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> Handle(IdentidadeFrenteTrabalhoOrdemServico identidade, CancellationToken cancellationToken)
        {
            var frenteTrabalhoOrdemServico = new FrenteTrabalhoOrdemServico(identidade);
            // Begin must complete before Adicionar uses unitOfWork.Context, and Commit runs only
            // after the add has been awaited. The using block disposes the unit of work whether
            // Commit is reached or an exception leaves the block.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioFrenteTrabalhoOrdemServico.Adicionar(frenteTrabalhoOrdemServico, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            // The success event carries the raw integer values read back from the aggregate's
            // identity, which were built from the request's two ids.
            return Resultado.Evento(new FrenteTrabalhoOrdemServicoCadastrado(frenteTrabalhoOrdemServico.Identidade.FrenteTrabalho.Valor, frenteTrabalhoOrdemServico.Identidade.OrdemServico.Valor));
        }

        /// <summary>
        /// Private value type pairing the typed identities of one request. It lives only for a
        /// single Handle call.
        /// </summary>
        private readonly struct Atributos
        {
            public readonly IdentidadeFrenteTrabalho FrenteTrabalho;
            public readonly IdentidadeOrdemServico OrdemServico;

            public Atributos(int frenteTrabalho, int ordemServico)
            {
                FrenteTrabalho = new IdentidadeFrenteTrabalho(frenteTrabalho);
                OrdemServico = new IdentidadeOrdemServico(ordemServico);
            }
        }
    }
}
